// Stand-in for the application server's Property module: addresses and their search criteria.
using System.Data;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.UI.Web;

namespace Welririx.Property
{
	public class LookupCode
	{
		public string Code { get; set; }
	}

	public interface IAddress
	{
		int AddressKey { get; set; }
		LookupCode Area { get; }
		LookupCode SubDivisionCode { get; }
		Result Clear();
		Result LoadByKey();
		Result AsString(out string text);
	}

	public class Address : BusinessComponent, IAddress
	{
		public int AddressKey { get; set; }
		public string StreetNumber { get; set; }
		public string PreDirection { get; set; }
		public string StreetName { get; set; }
		public string Suffix { get; set; }
		public LookupCode Area { get; private set; } = new LookupCode();
		public LookupCode SubDivisionCode { get; private set; } = new LookupCode();

		public Result Clear()
		{
			AddressKey = 0;
			StreetNumber = PreDirection = StreetName = Suffix = null;
			Area = new LookupCode();
			SubDivisionCode = new LookupCode();
			return Result.Success;
		}

		public Result LoadByKey()
		{
			DataSet data;
			Result result = DataServices.ExecSQL(Provider,
				"select streetnumber, predirection, streetname, suffix, area, subdivisioncode from property.address where addrkey = @key",
				new DBParameterCollection { { "@key", AddressKey } }, out data);
			if (result.IsSuccess && !result.IsNoDataFound)
			{
				DataRow row = data.Tables[0].Rows[0];
				StreetNumber = Converter.CastToString(row[0]);
				PreDirection = Converter.CastToString(row[1]);
				StreetName = Converter.CastToString(row[2]);
				Suffix = Converter.CastToString(row[3]);
				Area.Code = Converter.CastToString(row[4]);
				SubDivisionCode.Code = Converter.CastToString(row[5]);
			}
			return result;
		}

		/// <summary>"123 N Main St": number, pre-direction, street and suffix, the empty ones left out.</summary>
		public Result AsString(out string text)
		{
			text = string.Join(" ", new[] { StreetNumber, PreDirection, StreetName, Suffix }
				.Where(s => !string.IsNullOrEmpty(s)));
			return Result.Success;
		}
	}

	public class USAddress : Address { }

	public class GBAddress : Address { }

	/// <summary>The Property module's address search criteria, embedded in other modules' search windows.</summary>
	public class AddressSearchApplet : VisualApplet
	{
		public Result GetSearchParams(DBOperativeCollection select, DBOperativeCollection where, bool addColumns)
		{
			if (addColumns)
			{
				foreach (string field in new[] { "AddressKey", "StreetNumber", "PreDirection.Code", "StreetName", "Suffix.Code" })
					select.Add(new IDOperativeByCommonID("Property", "Address." + field));
			}
			return Result.Success;
		}
	}
}
