/*
 * Donation reply pairing the updated request with the donor's guild record. The custom converter
 * decodes request a second time from a JSON string nested in the payload. record and any other
 * property go through the base ModelConverter, and properties absent from the payload leave the
 * model unchanged.
 */
using System.Collections.Generic;
using FullSerializer;

[fsObject(Converter = typeof(JsonConverter))]
public class ActorGuildDonationResult
{
	public ActorGuildDonationResult()
	{
	}

	public ActorGuildDonationRequest request { get; set; }

	public ActorGuildRecord record { get; set; }

	private class JsonConverter : ModelConverter<ActorGuildDonationResult>
	{
		protected override fsResult DeSerializeProperty(Dictionary<string, fsData> data, ref ActorGuildDonationResult model, string propName)
		{
			fsResult result = fsResult.Success;
			fsData propData = null;
			if (!data.TryGetValue(propName, out propData)) {
				return result;
			}
			switch (propName) {
			case "request":
				model.request = JSON.Decode<ActorGuildDonationRequest>(propData.AsString);
				break;
			default:
				result += base.DeSerializeProperty(data, ref model, propName);
				break;
			}
			return fsResult.Success;
		}
	}
}
