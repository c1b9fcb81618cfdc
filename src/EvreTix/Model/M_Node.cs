/*
 * M_Node is an empty model class with no properties.
 */
namespace EvreTix.Model
{
    public class M_Node
    {
    }
}
