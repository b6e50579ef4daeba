// Example: the image-slider binding used as an app would use it. Builds a pager adapter over three slides,
// reads its count, listens for slide clicks (the device stand-in taps slide 1), and rounds a bitmap's corners.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Graphics;
using Android.StandIn;
using ZalleFen.ImageSliderLib.Adapters;
using ZalleFen.ImageSliderLib.Models;
using ZalleFen.ImageSliderLib.Transformations;

var slides = new List<SlideModel> {
    new SlideModel("slides/knee.png", "Knee support"),
    new SlideModel("slides/ankle.png", "Ankle support"),
    new SlideModel("slides/stocking.png", "Compression stocking"),
};
var adapter = new ViewPagerAdapter(new Activity(), slides, 12);
Console.WriteLine($"adapter over {adapter.Count} slides");

adapter.ItemClick += (sender, e) => Console.WriteLine($"ItemClick: slide {e.Position} \"{slides[e.Position].Title}\" ({slides[e.Position].ImageUrl})");
Console.WriteLine("the user taps slide 1");
Jvm.Call(adapter, "onSlideClick.(I)V", 1);

var bitmap = new Bitmap(16, 8, Enumerable.Repeat(unchecked((int)0xFF3366CC), 16 * 8).ToArray());
var rounding = new RoundedTransformation(4, 0, RoundedTransformation.CornerType.Top);
var rounded = rounding.Transform(bitmap);
Console.WriteLine($"{rounding.Key}, '#' opaque, '.' transparent:");
for (int y = 0; y < rounded.Height; y++)
    Console.WriteLine(string.Concat(Enumerable.Range(0, rounded.Width).Select(x => Color.GetAlphaComponent(rounded.GetPixel(x, y)) == 0 ? '.' : '#')));
