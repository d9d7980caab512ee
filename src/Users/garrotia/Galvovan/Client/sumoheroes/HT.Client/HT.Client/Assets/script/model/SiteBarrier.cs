/*
 * A map barrier at column x, row y with a resource code, whose resource is looked up on every
 * read. Its nested converter, registered through fsObject, reads the JSON key resource_code into
 * resourceCode and hands every other key to the base ModelConverter.
 */
using System;
using System.Collections.Generic;
using FullSerializer;

[fsObject(Converter = typeof(JsonConverter))]
public class SiteBarrier : CModel
{
    /// <summary>
    /// The col coordinate on the map.
    /// </summary>
    public int x { get; set; }

    /// <summary>
    /// The row coordinate on the map.
    /// </summary>
    public int y { get; set; }

    public string resourceCode { get; set; }

    public Resource resource {
        get { return DataHelper.GetResource(resourceCode); }
    }
    private class JsonConverter : ModelConverter<SiteBarrier>
    {
        protected override fsResult DeSerializeProperty(Dictionary<string, fsData> data, ref SiteBarrier model, string propName)
        {
            fsResult result = fsResult.Success;

            fsData value = null;
            // An absent key is skipped and reported as success, leaving the property unchanged.
            if (!data.TryGetValue(propName, out value))
            {
                return result;
            }

            switch (propName)
            {
                // The snake_case JSON name differs from the property name, so it is mapped by
                // hand.
                case "resource_code":
                    model.resourceCode = value.AsString;
                    break;
                default:
                    result += base.DeSerializeProperty(data, ref model, propName);
                    break;
            }
            return fsResult.Success;
        }
    }
}
