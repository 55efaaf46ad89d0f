// Stand-in for the CombineAndAtlas mesh-combining add-on: a plain component, since there are no
// meshes here.
using UnityEngine;

public class CombineAndAtlas : MonoBehaviour { }
