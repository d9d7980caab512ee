/*
 * Top-up options grouped by payment method name, with lookups by IAP id, option id or product id.
 * Each lookup finds the method's list and returns the first option whose field matches, or null
 * when the method or option is missing. The one-argument overload uses whichever method key the
 * dictionary enumerates first.
 */
using System.Collections.Generic;
using System.Linq;

[JsonFx.Json.JsonOptIn]
public class TopupOptionBoard
{
	public TopupOptionBoard() {}
	public int status { get; set; }
	public string note { get; set; }
	public Dictionary<string, List<TopupOption>> options { get; set; }

	public TopupOption GetTopupOptionByIapId(int iapId)
	{
		if (options == null) {
			return null;
		}

		// Only this overload checks options for null; the two-argument lookups throw if options is
		// null.
		string method = options.Keys.FirstOrDefault ();

		return string.IsNullOrEmpty (method) ? null : GetTopupOptionByIapId (method, iapId);
	}

	public TopupOption GetTopupOptionByIapId(string method, int iapId)
	{
		List<TopupOption> topupOptions;
		// A missing method or an unmatched id both give null, because List.Find returns the
		// default value when nothing matches.
		return !options.TryGetValue (method, out topupOptions) ? null :
			topupOptions.Find (opt => opt.gameOptionId == iapId);
	}

	public TopupOption GetTopupOptionByOptionId(string method, int optionId)
	{
		List<TopupOption> topupOptions;
		return !options.TryGetValue (method, out topupOptions) ? null :
			topupOptions.Find (opt => opt.id == optionId);
	}

	public TopupOption GetTopupOptionByProductId(string method, string productId)
	{
		List<TopupOption> topupOptions;
		return !options.TryGetValue (method, out topupOptions) ? null :
			topupOptions.Find (opt => opt.productId == productId);
	}
}
