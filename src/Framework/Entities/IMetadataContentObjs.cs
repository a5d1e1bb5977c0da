/*
 * Describes an entity with a list of metadata entries, each a string key and a string value.
 */
namespace GALREVAN.Framework.Entities
{
    public interface IMetadataContentObjs
    {
        List<MetadataValue> MetadataContentObjs { get; set; }
    }

    public class MetadataValue
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }
}
