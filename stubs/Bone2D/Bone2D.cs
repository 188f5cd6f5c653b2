// Replacement for the Bone2D skeleton runtime: PLACEHOLDER declarations only, so that the build
// passes; the working replacement is issue 3.
using System;
using UnityEngine;

namespace Bone2D
{
    public class Armature : MonoBehaviour
    {
        public int sortingOrder { get; set; }
        public void ChangeSpriteFrame(SpriteFrame frame, Texture texture, Material mat) { throw new NotImplementedException(); }
        public void ChangeSpriteMesh(SpriteMesh mesh, Texture texture, Material mat) { throw new NotImplementedException(); }
    }

    public class SpriteFrame : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
        public int sortingOrder { get; set; }
        public void UpdateFrame() { throw new NotImplementedException(); }
    }

    public class SpriteMesh : MonoBehaviour
    {
        public int sortingOrder { get; set; }
        public void Init() { throw new NotImplementedException(); }
    }

    public class BoneIK : MonoBehaviour
    {
        public Transform targetIK;
    }
}
