/*
 * Carries a user base field's Content and FieldType, as B_UserBaseField fills them.
 */
namespace EvreTix.Model
{
    public class M_UserBaseField
    {
        public string Content { get; set; }
        public string FieldType { get; set; }
    }
}
