/*
 * Carries a model field's Content and FieldType, as B_ModelField fills them.
 */
namespace EvreTix.Model
{
    public class M_ModelField
    {
        public string Content { get; set; }
        public string FieldType { get; set; }
    }
}
