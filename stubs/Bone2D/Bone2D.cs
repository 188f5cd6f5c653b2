// Replacement for the Bone2D skeleton runtime: the armature and the parts the scripts reach
// (sprite frames, sprite meshes, IK handles). Posing bones and drawing meshes is rendering and is
// not rebuilt; a part shows its texture and material through its Renderer.
using UnityEngine;

namespace Bone2D
{
    public class Armature : MonoBehaviour
    {
        public int sortingOrder { get; set; }

        public void ChangeSpriteFrame(SpriteFrame frame, Texture texture, Material mat) { Show(frame, texture, mat); }

        public void ChangeSpriteMesh(SpriteMesh mesh, Texture texture, Material mat) { Show(mesh, texture, mat); }

        /// <summary>The part's renderer draws the material, which carries the texture.</summary>
        static void Show(Component part, Texture texture, Material mat)
        {
            mat.mainTexture = texture;
            part.GetComponent<Renderer>().material = mat;
        }
    }

    public class SpriteFrame : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
        public int sortingOrder { get; set; }

        /// <summary>Pushes the colour to the frame's sprite renderer.</summary>
        public void UpdateFrame() { GetComponent<SpriteRenderer>().color = color; }
    }

    public class SpriteMesh : MonoBehaviour
    {
        public int sortingOrder { get; set; }

        /// <summary>Builds the part's mesh from its sprite: rendering, so nothing is built here.</summary>
        public void Init() { }
    }

    public class BoneIK : MonoBehaviour
    {
        public Transform targetIK;
    }
}
