/*
 * Holds where a content item's data lives: model table name and row ID.
 */
namespace EvreTix.Model
{
    public class M_CommonData
    {
        public string TableName { get; set; }
        public int ItemID { get; set; }
    }
}
