/*
 * Pairs a contact name with four integer fields; being a struct, assignments copy it.
 */
namespace Garmenix.Lib
{
    public struct EntityContact
    {
        public string ContactName;

        public int x;

        public int y;

        public int w;

        public int h;
    }
}
