// Stand-in for the Unity engine (not Unity's code): LayerMask, a bit per layer.
namespace UnityEngine
{
    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask)
        {
            return mask.value;
        }

        public static implicit operator LayerMask(int bits)
        {
            return new LayerMask { value = bits };
        }
    }
}
