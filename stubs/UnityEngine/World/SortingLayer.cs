// Stand-in for UnityEngine.SortingLayer (Unity engine): the project's sorting layers.
// Unity keeps them in the project settings; the stand-in lists "Default" first, then the layers the
// scripts name ("Background", "Particles"), in that order. A name not in the list maps to Default.
namespace UnityEngine
{
    public struct SortingLayer
    {
        private static readonly SortingLayer[] Layers =
        {
            new SortingLayer("Default", 0, 0),
            new SortingLayer("Background", 1, 1),
            new SortingLayer("Particles", 2, 2)
        };

        private readonly string _name;
        private readonly int _id;
        private readonly int _value;

        private SortingLayer(string name, int id, int value)
        {
            _name = name;
            _id = id;
            _value = value;
        }

        public static SortingLayer[] layers
        {
            get { return (SortingLayer[])Layers.Clone(); }
        }

        public int id
        {
            get { return _id; }
        }

        public static int NameToID(string name)
        {
            foreach (SortingLayer layer in Layers)
            {
                if (layer._name == name)
                {
                    return layer._id;
                }
            }
            return 0;
        }

        public static string IDToName(int id)
        {
            foreach (SortingLayer layer in Layers)
            {
                if (layer._id == id)
                {
                    return layer._name;
                }
            }
            return "Default";
        }
    }
}
