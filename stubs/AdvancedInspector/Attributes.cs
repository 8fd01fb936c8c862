// Stand-in for AdvancedInspector (editor inspector layout attributes): markers only, no behaviour.
using System;

namespace AdvancedInspector
{
    public class TabAttribute : Attribute
    {
        public TabAttribute(object tab) { }
    }

    public class InspectAttribute : Attribute
    {
    }

    public class GroupAttribute : Attribute
    {
        public GroupAttribute(string name, int priority = 0) { }
    }

    public class SpacingAttribute : Attribute
    {
        public SpacingAttribute(int before) { }
    }
}
