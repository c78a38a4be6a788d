// Stand-in for spine-unity's inspector attribute SpineAnimation (namespace Spine.Unity): marks a
// string field as an animation name of the skeleton data named by dataField. Editor-only meaning.
using UnityEngine;

namespace Spine.Unity
{
    public class SpineAnimation : PropertyAttribute
    {
        public string startsWith;
        public string dataField;

        public SpineAnimation(string startsWith = "", string dataField = "")
        {
            this.startsWith = startsWith;
            this.dataField = dataField;
        }
    }
}
