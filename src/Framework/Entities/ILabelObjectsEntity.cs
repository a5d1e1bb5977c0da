/*
 * Describes an entity with a list of labels, each an id and a name.
 */
namespace GALREVAN.Framework.Entities
{
    public interface ILabelObjectsEntity
    {
        List<LabelsObj> LabelsObjs { get; set; }
    }

    public class LabelsObj
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }
}
