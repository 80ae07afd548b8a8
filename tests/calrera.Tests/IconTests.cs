/*
 * Checks how IconName normalises requests and compares them, how DynamicKey combines a size with a
 * name, and how IDB_ ids map to icons.
 */
using WinHost.CSharp;
using Xunit;

namespace calrera.Tests
{
	public class IconTests
	{
		/// <summary>
		/// A bare name is lowercased and given the "icon" suffix unless it already has it. A path
		/// is lowercased whole and flagged as a file name.
		/// </summary>
		[Theory]
		[InlineData("Printer", "printericon", false)]
		[InlineData("printericon", "printericon", false)]
		[InlineData("C:\\Icons\\My.PNG", "c:\\icons\\my.png", true)]
		public void IconNameNormalizesRequests(string request, string resourceName, bool isFile)
		{
			var name = new IconName(request);
			Assert.Equal(resourceName, name.ResourceName);
			Assert.Equal(isFile, name.IsFileName);
		}

		[Fact]
		public void IconNamesOfOneIconAreEqualAndOrderedOrdinally()
		{
			// == compares normalised names, and comparing with null returns false instead of
			// throwing.
			Assert.True(new IconName("Printer") == new IconName("printericon"));
			Assert.Equal(new IconName("Printer").GetHashCode(), new IconName("PRINTER").GetHashCode());
			Assert.False(new IconName("Printer") == null);
			// Ordinal order, which the sorted .ico list's BinarySearch relies on.
			Assert.True(new IconName("datatablefile").CompareTo(new IconName("elroria")) < 0);
			Assert.True(new IconName("elroria").CompareTo(new IconName("jmpaddindef")) < 0);
		}

		[Fact]
		public void DynamicKeyIdentifiesNameAndSize()
		{
			var small = new DynamicKey(new IconName("Printer"), ImageSize.Small);
			// The key is the lowercased size, a slash, then the resource name.
			Assert.Equal("small/printericon", small.Key);
			Assert.Equal("large/printericon", new DynamicKey(new IconName("printericon"), ImageSize.Large).Key);
			Assert.Equal(small, new DynamicKey(new IconName("PRINTER"), ImageSize.Small));
			Assert.NotEqual(small, new DynamicKey(new IconName("Printer"), ImageSize.Large));
		}

		/// <summary>
		/// A bare "IDB_", a name without the prefix, and null all give null, hence the ?. on the
		/// result.
		/// </summary>
		[Theory]
		[InlineData("IDB_DATA_TABLE_FILE", "datatablefileicon")]
		[InlineData("IDB_", null)]
		[InlineData("PRINTER", null)]
		[InlineData(null, null)]
		public void IDBIdsMapToTheIconOfTheSameName(string id, string resourceName)
		{
			Assert.Equal(resourceName, MapIDBToResource.LookupIDB(id)?.ResourceName);
		}
	}
}
