/*
 * Namespace holding an empty, parameterless DataClassForSort class.
 */
namespace Header_Parser_For_MELTARA
{
    class DataClassForSort
    {
        public DataClassForSort()
        {
        }
    }
}
