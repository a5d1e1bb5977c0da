namespace GALREVAN.Framework.Common.ACL
{
    /// <summary>
    /// The access list: the users, roles and groups allowed to see an object.
    /// </summary>
    public class ACLObject
    {
        public List<ACLItem> Users { get; set; }
        public List<ACLItem> Roles { get; set; }
        public List<ACLItem> Groups { get; set; }
    }

    public class ACLItem
    {
        public string Id { get; set; }
        public string Code { get; set; }
    }
}
