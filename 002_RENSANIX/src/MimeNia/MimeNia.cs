/*
 * Loads embedded resources as text or streams, builds and writes file paths under a local folder,
 * and wires shared services into one static Autofac container. It also defines SQLite-mapped
 * product records and a view model that groups compression products. FileHelper resolves a bundle
 * loader from IocContainer when a file is missing locally, so IocContainer.Initialize must run
 * before LocalFilepathWithBundleCheck. RensanixProduktMedKomp derives a category and colour from
 * item numbers and splits its products into forms by the second item-number character. It reaches
 * the repository through RensanixSingleton to find size-table files.
 */
using System;
using System.IO;
using SQLite;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;
using Autofac;
using Geocoding;
using System.Reflection;
using RENSANIX.Core.Model;
using RENSANIX.Core;
namespace MimeNia
{
	public static class EmbeddedResourceLoader
	{
		/// <summary>
		/// Holds the stream last returned by LoadStreamFromEmbeddedResource; each call replaces it
		/// with a new MemoryStream.
		/// </summary>
		private static MemoryStream _memoryStream;

		/// <summary>
		/// Looks the name up in the executing assembly's manifest, so it must be the full resource
		/// name. The whole resource is buffered and then decoded as UTF-8. If the name is not found
		/// the manifest stream is null and the copy throws.
		/// </summary>
		public static async Task<string> LoadTextFromEmbeddedResourceAsync(string resourceName)
		{
			using (Stream s = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName))
			{
				using (var ms = new MemoryStream())
				{
					await s.CopyToAsync(ms);
					return System.Text.Encoding.UTF8.GetString(ms.ToArray());
				}
			}
		}
		/// <summary>
		/// Same steps as the async version, but it blocks while copying.
		/// </summary>
		public static string LoadTextFromEmbeddedResource(string resourceName)
		{
			using (Stream s = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName))
			{
				using (var ms = new MemoryStream())
				{
					s.CopyTo(ms);
					return System.Text.Encoding.UTF8.GetString(ms.ToArray());
				}
			}
		}

		/// <summary>
		/// The bytes are copied out because the manifest stream is disposed when the using block
		/// ends.
		/// </summary>
		public static Stream LoadStreamFromEmbeddedResource(string resourceName)
		{
			using (Stream s = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName))
			{
				_memoryStream = new MemoryStream();
				s.CopyTo(_memoryStream);
				// Rewinds after the copy so the caller reads from the first byte and not from the
				// end.
				_memoryStream.Position = 0;
				return _memoryStream;
			}
		}
	}

	public class FileHelper
	{
		public FileHelper(string localFolder)
		{
			LocalLibFolder = localFolder;
		}
		public string LocalLibFolder { get; }
		/// <summary>
		/// Null or empty returns the folder itself. A name that already contains the folder
		/// anywhere is returned as given. For example, with folder "/lib", "a.db" becomes
		/// "/lib/a.db" and "/lib/a.db" stays unchanged.
		/// </summary>
		public string LocalFilepath(string filename = null)
		{
			if (string.IsNullOrEmpty(filename))
				return LocalLibFolder;
			if (filename.Contains(LocalLibFolder))
				return filename;
			else
				return Path.Combine(LocalLibFolder, filename);
		}

		/// <summary>
		/// Prefers an existing local copy. Otherwise it takes the bytes from the app bundle and
		/// writes them locally, so later calls find the file through File.Exists.
		/// </summary>
		public string LocalFilepathWithBundleCheck(string filename)
		{
			var localFilePath = Path.Combine(LocalLibFolder, filename);
			if (File.Exists(localFilePath))
			{
				return localFilePath;
			}
			var dataFromBundle = IocContainer.Resolve<IAppBundleFileLoader>().LoadFromAppBundle(filename);
			if (dataFromBundle == null)
			{
				// An empty string, not null, signals that neither the folder nor the bundle has
				// the file.
				return string.Empty;
			}
			File.WriteAllBytes(localFilePath, dataFromBundle);
			return localFilePath;
		}

		/// <summary>
		/// Copies from the stream's current position and buffers everything in memory before
		/// writing. An existing file is overwritten.
		/// </summary>
		public string WriteFile(Stream dataStream, string filename)
		{
			var localFilePath = Path.Combine(LocalLibFolder, filename);
			using (MemoryStream memStream = new MemoryStream())
			{
				dataStream.CopyTo(memStream);
				File.WriteAllBytes(localFilePath, memStream.ToArray());
			}
			return localFilePath;
		}
		public string WriteFile(string dataString, string filename)
		{
			var localFilePath = Path.Combine(LocalLibFolder, filename);
			File.WriteAllText(localFilePath, dataString);
			return localFilePath;
		}
		public string WriteFile(byte[] dataBytes, string filename)
		{
			var localFilePath = Path.Combine(LocalLibFolder, filename);
			File.WriteAllBytes(localFilePath, dataBytes);
			return localFilePath;
		}
		/// <summary>
		/// A missing file is a silent no-op.
		/// </summary>
		public void DeleteFile(string filename)
		{
			var localFilePath = Path.Combine(LocalLibFolder, filename);
			if (!File.Exists(localFilePath))
				return;
			File.Delete(localFilePath);
		}
	}
	public class IocContainer
	{
		/// <summary>
		/// Null until Initialize has run, so Resolve depends on that call happening first.
		/// </summary>
		public static IContainer Container { get; set; }

		public static void Initialize(IJkHelpers helpers, IGeocoder geocoder, string localFolder, IAppBundleFileLoader appBundleFileLoader, Jk.IContactsService contactsService)
		{
			var builder = new ContainerBuilder();
			builder.RegisterInstance(helpers).As<IJkHelpers>();
			builder.RegisterInstance(geocoder).As<IGeocoder>();
			builder.RegisterInstance(appBundleFileLoader).As<IAppBundleFileLoader>();
			// Registered without As, so it is resolved by its concrete type FileHelper.
			builder.RegisterInstance(new FileHelper(localFolder));
			builder.RegisterInstance(contactsService).As<Jk.IContactsService>();
			Container = builder.Build();
		}

		/// <summary>
		/// Opens and disposes a lifetime scope for each call. Every registration here is a
		/// RegisterInstance singleton owned by the container, so the returned object outlives the
		/// scope.
		/// </summary>
		public static T Resolve<T>()
		{
			using (var scope = Container.BeginLifetimeScope())
			{
				return scope.Resolve<T>();
			}
		}
	}
	/// <summary>
	/// SQLite row linking a product number to its picture files; Id maps to the auto-incremented
	/// "_id" column.
	/// </summary>
	public class RensanixProductFileStorage
	{
		[PrimaryKey, AutoIncrement, Column("_id")]
		public int Id { get; set; }
		public string ProductNoRelationship { get; set; }
		public string PictureJpg { get; set; }
		public string PictureEps { get; set; }
		public string PictureActualization { get; set; }
		public int PictureSorting { get; set; }
		/// <summary>
		/// Adds a size prefix to the stored name, for example "x.jpg" becomes "largex.jpg"; an
		/// empty name stays empty.
		/// </summary>
		public string LargeProduktBildJpg
		{
			get
			{
				if (String.IsNullOrEmpty(PictureJpg))
				{
					return String.Empty;
				}
				else
				{
					return "large" + PictureJpg;
				}
			}
		}

		public string SmallProduktBildJpg
		{
			get
			{
				if (String.IsNullOrEmpty(PictureJpg))
				{
					return String.Empty;
				}
				else
				{
					return "small" + PictureJpg;
				}
			}
		}
	}
	public class RensanixProductPicturePath
	{
		/// <summary>
		/// Expected values of FileType.
		/// </summary>
		public const string RensanixProductPicturePathTypePDF = "PDF";
		public const string RensanixProductPicturePathTypeFILMLINK = "FILMLINK";
		[PrimaryKey, AutoIncrement, Column("_id")]
		public int Id { get; set; }
		public string ProductNoRelationship { get; set; }
		public string FileName { get; set; }
		public string FileType { get; set; }
		public string FileDescription { get; set; }
		public int FileSorting { get; set; }
	}
}

namespace MimeNia.Model
{
	public class RensanixProductCategory
	{
		[PrimaryKey, AutoIncrement, Column("_id")]
		public int Id { get; set; }
		public string ProductNoRelationship { get; set; }
		public string CategoryName { get; set; }
		public string DisplayCategory { get; set; }
		public string PosNo { get; set; }
	}
	public class RensanixProduktMedKomp
	{
		private List<RensanixProdukt> _products;
		/// <summary>
		/// Every instance gets a fresh GUID as its Id. Each product whose ItemNo has at least three
		/// characters overwrites Category and the colours, so the last such product decides them.
		/// </summary>
		public RensanixProduktMedKomp(List<RensanixProdukt> products)
		{
			Id = System.Guid.NewGuid().ToString();
			_products = products;
			foreach (var product in products)
			{
				if (!String.IsNullOrEmpty(product.ItemNo) && product.ItemNo.Length >= 3)
				{
					Category = product.MedKompKategorie;
					UpdateHexColor(product);
				}

			}
		}
		public bool TableViewProduktSelected { get; set; } = false;
		public MedKompFormType CurrentForm { get; set; }
		public string Category { get; set; }
		/// <summary>
		/// An accessory in first position is returned as it is. Otherwise the result is the lowest
		/// item number among the products of CurrentForm.
		/// </summary>
		public RensanixProdukt FirstProduct
		{
			get
			{
				if (_products == null || _products.Count == 0)
				{
					return null;
				}
				if (_products.First().IsZubehoer)
				{
					return _products.First();
				}
				List<RensanixProdukt> currentFormProducts = ProductsFuerForm(CurrentForm);
				if (currentFormProducts == null || currentFormProducts.Count == 0)
				{
					return null;
				}
				return currentFormProducts.FirstOrDefault();
			}
		}
		public string HexColor { get; private set; }
		public float[] CategoryColor { get; private set; }
		/// <summary>
		/// False only for the four listed categories; any other value, including null, gives true.
		/// </summary>
		public bool OrthopaedieLayout
		{
			get
			{
				switch (Category)
				{
					case "VITAL":
					case "EXTRA":
					case "TREND":
					case "100":
						return false;
					default:
						return true;
				}
			}
		}
		/// <summary>
		/// With no products this yields Int32.MaxValue, which is larger than any real index.
		/// </summary>
		public int MedKompSortIndex => _products?.FirstOrDefault()?.MedKompSortIndex ?? Int32.MaxValue;
		public int ProjectCategoryRelationsPosNo
		{
			get
			{
				RensanixProdukt firstProdukt = _products?.FirstOrDefault();
				if (firstProdukt == null)
				{
					return Int32.MaxValue;
				}
				// When the group is not shown in orthopaedic layout, every such group reports 0.
				if (!ShowAsOrthopadieLayoutInsideTableView)
				{
					return 0;
				}
				return firstProdukt.ProjectCategoryRelationsPosNo;
			}
		}
		public string Id { get; set; }
		public bool ShowAsOrthopadieLayoutInsideTableView { get; set; } = false;
		/// <summary>
		/// Builds a new list on each read; an unknown or null category gives an empty list.
		/// </summary>
		public List<MedKompColor> MedKompColors
		{
			get
			{
				List<MedKompColor> retVal = new List<MedKompColor>();
				switch (this.Category)
				{
					case "VITAL":
						retVal.Add(MedKompColor.Beige);
						retVal.Add(MedKompColor.Karamell);
						retVal.Add(MedKompColor.Marine);
						retVal.Add(MedKompColor.Anthrazit);
						retVal.Add(MedKompColor.Schwarz);
						break;
					case "EXTRA":
						retVal.Add(MedKompColor.Beige);
						retVal.Add(MedKompColor.Karamell);
						retVal.Add(MedKompColor.Schwarz);
						break;
					case "TREND":
						retVal.Add(MedKompColor.Beige);
						retVal.Add(MedKompColor.Karamell);
						retVal.Add(MedKompColor.Marine);
						retVal.Add(MedKompColor.Anthrazit);
						retVal.Add(MedKompColor.Schwarz);
						break;
					case "100":
						retVal.Add(MedKompColor.Natur);
						retVal.Add(MedKompColor.Schwarz);
						break;
				}
				return retVal;
			}
		}
		/// <summary>
		/// The second ItemNo character picks the form: "1" is AD, "2" is AG and "3" is AT. For
		/// example, "6213" belongs to AG. Every product needs an ItemNo of at least two characters.
		/// Results are ordered by item number, and any other form value returns null.
		/// </summary>
		public List<RensanixProdukt> ProductsFuerForm(MedKompFormType form)
		{
			if (_products == null)
			{
				return null;
			}
			switch (form)
			{
				case MedKompFormType.AD:
					return (_products.Where(x => x.ItemNo.Substring(1, 1) == "1")).OrderBy(x => x.ItemNo).ToList();
				case MedKompFormType.AG:
					return (_products.Where(x => x.ItemNo.Substring(1, 1) == "2")).OrderBy(x => x.ItemNo).ToList();
				case MedKompFormType.AT:
					return (_products.Where(x => x.ItemNo.Substring(1, 1) == "3")).OrderBy(x => x.ItemNo).ToList();
			}
			return null;
		}
		/// <summary>
		/// Each entry is the item number plus its tip text, for example "6213 offene Spitze". A
		/// form that matches no products gives ["n/a"]. An unrecognised form gives an empty list,
		/// because ProductsFuerForm returns null.
		/// </summary>
		public List<string> ArtikelNummern(MedKompFormType form)
		{
			var products = ProductsFuerForm(form);
			if (products == null)
			{
				return new List<string>();
			}
			var retVal = new List<string>();
			foreach (var product in products)
			{
				retVal.Add(product.ItemNo + " " + TextSpitze(product));
			}
			if (retVal.Count == 0)
			{
				retVal.Add("n/a");
			}
			return retVal;
		}

		/// <summary>
		/// Uses the third ItemNo character: "1" means an open tip, "2" a closed tip, and anything
		/// else gives no text.
		/// </summary>
		string TextSpitze(RensanixProdukt product)
		{
			if (product.ItemNo.Length < 3)
			{
				return String.Empty;
			}
			var spitzenChar = product.ItemNo.Substring(2, 1);
			switch (spitzenChar)
			{
				case "1":
					return "offene Spitze";
				case "2":
					return "geschlossene Spitze";
				default:
					return String.Empty;
			}
		}
		/// <summary>
		/// Takes the position number from the lowest item number of the form; the result is empty
		/// when there is no product or no number.
		/// </summary>
		public string TextPosNr1(MedKompFormType currentForm)
		{
			var firstProduct = ProductsFuerForm(currentForm).FirstOrDefault();
			if (string.IsNullOrEmpty(firstProduct?.PosNoGermany))
				return string.Empty;
			return $"CCL 1: {firstProduct.PosNoGermany}";
		}
		public string TextPosNr2(MedKompFormType currentForm)
		{
			var firstProduct = ProductsFuerForm(currentForm).FirstOrDefault();
			if (string.IsNullOrEmpty(firstProduct?.PosNoGermanyPrev))
				return string.Empty;
			return $"CCL 2: {firstProduct.PosNoGermanyPrev}";
		}
		public string ProductDescriptionFormatted(MedKompFormType currentForm)
		{
			var firstProduct = ProductsFuerForm(currentForm).FirstOrDefault();
			if (string.IsNullOrEmpty(firstProduct?.ProductDescriptionFormatted))
				return string.Empty;
			return $"{firstProduct.ProductDescriptionFormatted}";
		}
		/// <summary>
		/// Returns the first size-table picture whose name contains ".svg". The result is empty
		/// when the form has no product or no such picture exists.
		/// </summary>
		public async Task<string> GroessentabelleFilename(MedKompFormType currentForm)
		{
			var firstProduct = ProductsFuerForm(currentForm).FirstOrDefault();
			if (firstProduct == null)
			{
				return string.Empty;
			}
			var svgs = await RensanixSingleton.Instance.RensanixRepo.GetRensanixProduktGroessenTabellenSvgs(firstProduct);
			if (svgs == null || svgs.Count == 0)
			{
				return string.Empty;
			}
			foreach (var svg in svgs)
			{
				if (svg.PictureJpg.Contains(".svg"))
				{
					return svg.PictureJpg;
				}
			}
			return string.Empty;
		}
		/// <summary>
		/// The first ItemNo digit selects the category colour, for example "7" selects Extra. Other
		/// digits leave the earlier HexColor and CategoryColor unchanged.
		/// </summary>
		public void UpdateHexColor(RensanixProdukt product)
		{
			var s = product.ItemNo.Substring(0, 1);
			switch (s)
			{
				case "5":
					HexColor = RensanixSettings.RensanixHexFarbe100;
					CategoryColor = RensanixSettings.RensanixFarbe100;
					break;
				case "6":
					HexColor = RensanixSettings.RensanixHexFarbeVital;
					CategoryColor = RensanixSettings.RensanixFarbeVital;
					break;
				case "7":
					HexColor = RensanixSettings.RensanixHexFarbeExtra;
					CategoryColor = RensanixSettings.RensanixFarbeExtra;
					break;
				case "8":
					HexColor = RensanixSettings.RensanixHexFarbeTrend;
					CategoryColor = RensanixSettings.RensanixFarbeTrend;
					break;
			}
		}
		/// <summary>
		/// Returns six hex digits with no leading '#'; an unlisted colour gives an empty string.
		/// </summary>
		public static string HexColorForMedKompColor(MedKompColor medKompColor)
		{
			switch (medKompColor)
			{
				case MedKompColor.Anthrazit:
					return "73767d";
				case MedKompColor.Beige:
					return "c4aa99";
				case MedKompColor.Karamell:
					return "a48371";
				case MedKompColor.Marine:
					return "003e77";
				case MedKompColor.Schwarz:
					return "000000";
				case MedKompColor.Natur:
					return "b1a08e";
			}
			return String.Empty;
		}
	}
}
