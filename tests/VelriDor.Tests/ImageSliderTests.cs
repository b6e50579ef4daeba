// Tests of the image-slider binding (003) over the JNI stand-in and the Java-side replacement.
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Graphics;
using Android.StandIn;
using Xunit;
using ZalleFen.ImageSliderLib.Adapters;
using ZalleFen.ImageSliderLib.Models;
using ZalleFen.ImageSliderLib.Transformations;

/// <summary>
/// Shares the App collection, so it does not run alongside the other facts in that collection.
/// </summary>
[Collection("App")]
public class ImageSliderTests
{
    [Fact]
    public void AdapterCountsSlidesAndRaisesItemClickUntilTheHandlerIsRemoved()
    {
        var slides = new List<SlideModel> { new SlideModel("a.png", "A"), new SlideModel("b.png", "B"), new SlideModel("c.png", "C") };
        // The adapter counts the slides it was given: three.
        var adapter = new ViewPagerAdapter(new Activity(), slides, 8);
        Assert.Equal(3, adapter.Count);

        var clicked = new List<int>();
        System.EventHandler<ZalleFen.ImageSliderLib.Interfaces.ItemClickEventArgs> handler = (s, e) => { Assert.Same(adapter, s); clicked.Add(e.Position); };
        adapter.ItemClick += handler;
        // Calls the Java-side slide click with position 2. The handler also checks that the
        // adapter is the sender.
        Jvm.Call(adapter, "onSlideClick.(I)V", 2);
        Assert.Equal(new[] { 2 }, clicked);

        adapter.ItemClick -= handler;
        // After the handler is removed, the click reaches nothing, so only position 2 is recorded.
        Jvm.Call(adapter, "onSlideClick.(I)V", 1);
        Assert.Equal(new[] { 2 }, clicked);
    }

    [Fact]
    public void TransformMakesCornersTransparentAndLeavesTheCentre()
    {
        // One opaque colour fills all 400 pixels of the 20 by 20 bitmap.
        const int opaque = unchecked((int)0xFF204080);
        var source = new Bitmap(20, 20, Enumerable.Repeat(opaque, 400).ToArray());
        // With radius 6 on all corners, the four corner pixels become fully transparent, while the
        // centre and the middle of the top edge keep their colour.
        var rounded = new RoundedTransformation(6, 0, RoundedTransformation.CornerType.All).Transform(source);
        foreach (var (x, y) in new[] { (0, 0), (19, 0), (0, 19), (19, 19) })
            Assert.Equal(0, Color.GetAlphaComponent(rounded.GetPixel(x, y)));
        Assert.Equal(opaque, rounded.GetPixel(10, 10));
        Assert.Equal(opaque, rounded.GetPixel(10, 0));
        // ValueOf returns the same instance as the static field.
        Assert.Same(RoundedTransformation.CornerType.Top, RoundedTransformation.CornerType.ValueOf("TOP"));
        Assert.Contains("radius=6", new RoundedTransformation(6, 0).Key);
    }
}
