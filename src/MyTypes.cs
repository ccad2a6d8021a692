/*
 * Holds a code and a name, set once by the constructor and read-only from outside.
 */
namespace JSON.GTA.Logistics.CDEK
{
    public class MyTypes
    {
        public MyTypes(string code, string name)
        {
            Code = code;
            Name = name;
        }

        public string Code { get; private set; }

        public string Name { get; private set; }
    }
}
