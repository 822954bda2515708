/*
 * Covers persistence: RenrenorFileSystem files with metadata, FileUtility files encrypted at rest,
 * string compression, the crypto hash helpers, and XML and JSON data objects. CreateFileSystem
 * builds a root with a desktop implementation child, then initializes it. Its metadata path lets a
 * second instance keep metadata of its own over the same files. Tests read m_sDataPath directly to
 * see the bytes actually written. DataObjectTests is not an EngineTest and works on in-memory text
 * only.
 */
using System;
using System.IO;
using System.Text;
using System.Xml.Linq;
using Solmevio.Crypto;
using Solmevio.Exceptions.FileSystem;
using Solmevio.FileSystem;
using Solmevio.FileSystem.NativeImplementation;
using Solmevio.JSON;
using Solmevio.RewardCenter;
using Solmevio.Utils;
using Solmevio.XML;
using UnityEngine;
using Xunit;

public class PersistenceTests : EngineTest
{
	/// <summary>
	/// The non-ASCII character makes every round trip also check text encoding.
	/// </summary>
	private const string SAVE_TEXT = "{\"coins\":120,\"name\":\"Zoë\"}";

	private static RenrenorFileSystem CreateFileSystem(string sMetadataPath = "meta/")
	{
		GameObject pRoot = new GameObject("FileSystem");
		RenrenorFileSystem pFileSystem = pRoot.AddComponent<RenrenorFileSystem>();
		GameObject pImplementation = new GameObject("Implementation");
		pImplementation.transform.SetParent(pRoot.transform);
		pImplementation.AddComponent<RenrenorDesktopFileSystemImplementation>();
		// Only the metadata path varies between instances. The refusal test uses that to get a
		// writer whose metadata differs from the first one's.
		pFileSystem.Initialize(new RenrenorFileSystemConfig(true, "public-key", CompressionType.GZIP, HashType.MD5, sMetadataPath));
		return pFileSystem;
	}

	[Fact]
	public void FileSystemSavesCompressedHashedFilesAndLoadsThemAfterARestart()
	{
		RenrenorFileSystem pFileSystem = CreateFileSystem();
		Assert.True(pFileSystem.SaveFile("progress", "dat", SAVE_TEXT, true, true));

		// The search is recursive, and exactly one file exists. It lacks the plain word "coins",
		// so the content is not stored as plain text.
		string[] vFiles = Directory.GetFiles(m_sDataPath, "progress.dat", SearchOption.AllDirectories);
		Assert.Single(vFiles);
		Assert.DoesNotContain("coins", File.ReadAllText(vFiles[0]));
		Assert.Equal(SAVE_TEXT, pFileSystem.LoadFileStringContent("progress", "dat"));

		// A new player session: a fresh engine over the same data folder reads the saved metadata.
		EngineHost.Reset();
		// The data path is set again after Reset so the restarted file system reads the same
		// folder and its saved metadata.
		EngineHost.PersistentDataPath = m_sDataPath;
		RenrenorFileSystem pRestarted = CreateFileSystem();
		Assert.Equal(SAVE_TEXT, pRestarted.LoadFileStringContent("progress", "dat"));

		string sContent;
		// A missing file makes the Try form return false and leave an empty string, not null.
		Assert.False(pRestarted.TryLoadFileStringContent("missing", "dat", out sContent));
		Assert.Equal(string.Empty, sContent);
	}

	[Fact]
	public void FileSystemRefusesAFileChangedBehindItsMetadata()
	{
		RenrenorFileSystem pFileSystem = CreateFileSystem();
		pFileSystem.SaveFile("progress", "dat", SAVE_TEXT, true, true);

		// Another writer with its own metadata replaces the file, as an offline edit would.
		CreateFileSystem("other/").SaveFile("progress", "dat", SAVE_TEXT.Replace("120", "999999"), true, true);

		// The first instance's metadata still describes the old content, so its load is refused
		// with FileNotValidException. The Try form below returns false instead of throwing.
		Assert.Throws<FileNotValidException>(() => pFileSystem.LoadFileStringContent("progress", "dat"));
		string sContent;
		Assert.False(pFileSystem.TryLoadFileStringContent("progress", "dat", out sContent));
	}

	[Fact]
	public void LocalFilesAreEncryptedAtRestAndReadBack()
	{
		// FileUtility encrypts by default: the bytes on disk differ from the UTF-8 text, yet
		// LoadFile returns the original.
		Assert.True(FileUtility.SaveFile("Lokakit.dat", SAVE_TEXT));

		byte[] vOnDisk = File.ReadAllBytes(Path.Combine(m_sDataPath, "Lokakit.dat"));
		Assert.NotEqual(Encoding.UTF8.GetBytes(SAVE_TEXT), vOnDisk);
		Assert.Equal(SAVE_TEXT, FileUtility.LoadFile("Lokakit.dat"));
		// Decoding the raw bytes with ByteConversor and its true flag gives the text back as well.
		Assert.Equal(SAVE_TEXT, ByteConversor.ByteToString(vOnDisk, true));
		// A missing file loads as null.
		Assert.Null(FileUtility.LoadFile("absent.dat"));

		// A plain (unencrypted) file does not decrypt: the reader gets null, not garbage.
		FileUtility.SaveFile("plain.json", SAVE_TEXT, false);
		Assert.Equal(SAVE_TEXT, FileUtility.LoadFile("plain.json", false));
		Assert.Null(FileUtility.LoadFile("plain.json", true));
	}

	[Fact]
	public void StringCompressionRoundTripsUnicodeText()
	{
		IStringCompressionUtility pUtility = new StringCompressionUtility();
		// 50 repeats make the input compressible, and the accented, dash and CJK characters check
		// Unicode handling.
		string sText = new StringBuilder().Insert(0, "Corrida rápida — 走る; ", 50).ToString();

		string sCompressed = pUtility.Compress(sText);

		Assert.True(sCompressed.Length < sText.Length);
		Assert.True(pUtility.IsCompressed(sCompressed));
		// Ordinary JSON is not taken for compressed text.
		Assert.False(pUtility.IsCompressed("{\"a\":1}"));
		Assert.Equal(sText, pUtility.UnCompress(sCompressed));
		// Compressed output is base64 text, so input that is not valid base64 throws
		// FormatException.
		Assert.Throws<FormatException>(() => pUtility.UnCompress("not base64!"));
	}

	[Fact]
	public void CryptoUtilityHashesWithAndWithoutTheSecret()
	{
		// SECRET is a static global used by every hash call. It is saved here and restored in
		// finally so other tests see the original value.
		string sSecret = RenrenorCryptoUtility.SECRET;
		try
		{
			RenrenorCryptoUtility.SECRET = string.Empty;
			Assert.Equal("900150983cd24fb0d6963f7d28e17f72", RenrenorCryptoUtility.ToMD5("abc"));
			// With the secret empty, the two-argument MD5 equals the MD5 of the two strings
			// joined: "abc" plus "salt".
			Assert.Equal(RenrenorCryptoUtility.ToMD5("abcsalt"), RenrenorCryptoUtility.ToMD5("abc", "salt"));
			Assert.Equal("A9993E364706816ABA3E25717850C26C9CD0D89D", RenrenorCryptoUtility.ToSHA1("abc"));

			// The global secret is appended to MD5 and wraps SHA-1.
			RenrenorCryptoUtility.SECRET = "k";
			Assert.Equal(RenrenorCryptoUtility.ToMD5("abck", string.Empty), RenrenorCryptoUtility.ToMD5("abc"));
			string sWrapped = RenrenorCryptoUtility.ToSHA1("abc");
			RenrenorCryptoUtility.SECRET = string.Empty;
			// With the secret "k", SHA-1 of "abc" equals the plain SHA-1 of "k" + "abc" + "k",
			// computed after the secret is cleared again.
			Assert.Equal(RenrenorCryptoUtility.ToSHA1("kabck"), sWrapped);
		}
		finally
		{
			RenrenorCryptoUtility.SECRET = sSecret;
		}
	}
}

public class DataObjectTests
{
	public enum Category
	{
		Consumable,
		Upgradable
	}

	/// <summary>
	/// Properties read attributes and child elements by name, each with a fallback. The tests show
	/// when a fallback applies and when it does not.
	/// </summary>
	public class Item : BaseXMLData
	{
		public string Name { get { return GetStringAttribute("name"); } }
		public int Level { get { return GetIntAttribute("level", -1); } }
		public bool Enabled { get { return GetBool("Enabled"); } }
		public float Time { get { return GetFloat("Time", 9f); } }
		public Category Kind { get { return GetEnum("Category", Category.Upgradable); } }
		public Vector3 Offset { get { return GetVector3("Offset"); } }
		public int[] Prices { get { return GetIntArray("Price"); } }
	}

	public class Catalog : BaseXMLData
	{
		/// <summary>
		/// Wraps each Item child element as an Item data object, in document order.
		/// </summary>
		public Item[] Items { get { return SelectNodesXMLData<Item>("Item").ToArray(); } }
	}

	/// <summary>
	/// Volume is written as a child element and language as a root attribute, and FromXml reads
	/// them back from those places.
	/// </summary>
	public class Settings : XmlDataObject
	{
		public int m_iVolume;
		public string m_sLanguage;

		public override void FromXml(XDocument pDocument)
		{
			m_iVolume = GetInt(pDocument.Root.Element("Volume"));
			m_sLanguage = GetString(pDocument.Root.Attribute("language"));
		}

		public override XDocument ToXmlDocument()
		{
			return new XDocument(new XElement("Settings", new XAttribute("language", m_sLanguage), new XElement("Volume", m_iVolume)));
		}
	}

	/// <summary>
	/// Public fields only, so XmlSerializerHelper can write and read it.
	/// </summary>
	public class Powerup
	{
		public string Name;
		public int Level;
	}

	[Fact]
	public void XmlDataReadsTypedValuesWithDefaults()
	{
		System.Xml.XmlDocument pDocument = new System.Xml.XmlDocument();
		// Boots fills every field, with spaces around the category, a two-part offset with "f"
		// suffixes, and one unreadable price. Magnet has a non-numeric level and an unknown
		// category.
		pDocument.LoadXml("<Catalog>"
			+ "<Item name=\"Boots\" level=\"2\"><Enabled>1</Enabled><Time>2.5</Time><Category> Consumable </Category><Offset>1f, 2f</Offset><Price>10</Price><Price>x</Price><Price>30</Price></Item>"
			+ "<Item name=\"Magnet\" level=\"high\"><Category>Rare</Category></Item>"
			+ "</Catalog>");
		Catalog pCatalog = new Catalog();
		pCatalog.SetXmlNode(pDocument.DocumentElement);

		Item[] vItems = pCatalog.Items;

		Assert.Equal(2, vItems.Length);
		Assert.Equal("Boots", vItems[0].Name);
		Assert.Equal(2, vItems[0].Level);
		Assert.True(vItems[0].Enabled);
		Assert.Equal(2.5f, vItems[0].Time);
		Assert.Equal(Category.Consumable, vItems[0].Kind);
		// Only two components are given, so z is 0.
		Assert.Equal(new Vector3(1f, 2f, 0f), vItems[0].Offset);
		// The unreadable "x" becomes 0 in its place, keeping all three prices.
		Assert.Equal(new[] { 10, 0, 30 }, vItems[0].Prices);
		// Missing values take the default; present but unreadable ones do not.
		Assert.Equal(0, vItems[1].Level);
		// Magnet's "high" level is present, so it reads 0 rather than the -1 default. Enabled and
		// Time are absent, giving false and 9. The unknown "Rare" category gives Upgradable.
		Assert.False(vItems[1].Enabled);
		Assert.Equal(9f, vItems[1].Time);
		Assert.Equal(Category.Upgradable, vItems[1].Kind);
		Assert.Empty(vItems[1].Prices);
	}

	[Fact]
	public void XmlObjectsRoundTripAndDocumentTypesAreRefused()
	{
		Settings pSettings = new Settings { m_iVolume = 7, m_sLanguage = "Portuguese" };
		Settings pRead = new Settings();
		pRead.FromXml(pSettings.ToXmlText());
		Assert.Equal(7, pRead.m_iVolume);
		Assert.Equal("Portuguese", pRead.m_sLanguage);

		string sXml = XmlSerializerHelper.Serialize(new Powerup { Name = "Magnet", Level = 3 });
		Powerup pPowerup = XmlSerializerHelper.Load<Powerup>(sXml);
		Assert.Equal("Magnet", pPowerup.Name);
		Assert.Equal(3, pPowerup.Level);

		// Documents with a DTD (entity expansion, external files) are not read.
		string sEntity = "<?xml version=\"1.0\"?><!DOCTYPE Powerup [<!ENTITY e \"Magnet\">]><Powerup><Name>&e;</Name><Level>1</Level></Powerup>";
		Assert.Null(XmlSerializerHelper.Load<Powerup>(sEntity));
		// Truncated XML also gives null instead of throwing.
		Assert.Null(XmlSerializerHelper.Load<Powerup>("<Powerup><Name>"));
	}

	[Fact]
	public void JsonDataObjectsRoundTripThroughTheHelper()
	{
		RenrenorFileSystemMetadata pMetadata = new RenrenorFileSystemMetadata();
		// Registers one file's key, hash type and compression. The JSON round trip must keep all
		// three.
		pMetadata.RegisterFile("save", "abc123", HashType.SHA_1, CompressionType.GZIP);
		RenrenorFileSystemMetadata pRead = new RenrenorFileSystemMetadata();
		pRead.FromJson(pMetadata.ToJson());
		Assert.Equal(HashType.SHA_1, pRead.GetFileHashType("save"));
		Assert.Equal(CompressionType.GZIP, pRead.GetFileCompressionType("save"));
		Assert.Equal("abc123", pRead.GetFileSecretKey("save"));
		// A file that was never registered throws KeyNotFoundException.
		Assert.Throws<System.Collections.Generic.KeyNotFoundException>(() => pRead.GetFileHashType("other"));

		RewardDataItem[] vItems = JsonObjectHelper.ParseJsonArray<RewardDataItem>(
			"[{\"type\":\"SOFT_CURRENCY\",\"amount\":100,\"data\":\"\"},{\"type\":\"SecondChance\",\"amount\":2}]");
		Assert.Equal(2, vItems.Length);
		Assert.Equal("SOFT_CURRENCY", vItems[0].GetTypeValue());
		Assert.Equal(100, vItems[0].GetAmount());
		Assert.Equal(2, vItems[1].GetAmount());

		JsonObjectHelper pHelper = new JsonObjectHelper("{\"id\":4,\"list\":[1,2],\"flag\":true,\"inner\":{\"k\":\"v\"}}");
		Assert.True(pHelper.IsInitialized());
		Assert.Equal(4, pHelper.GetInt("id"));
		// An absent key returns the given default.
		Assert.Equal(-1, pHelper.GetInt("absent", -1));
		Assert.True(pHelper.GetBool("flag"));
		Assert.Equal(2, pHelper.ToArray("list").Count);
		Assert.Equal("v", pHelper.GetHastable("inner")["k"]);
		// Text that is not JSON leaves the helper uninitialized instead of throwing.
		Assert.False(new JsonObjectHelper("not json").IsInitialized());
	}
}
