/*
 * Builds and tests Unity layer bitmasks, with one bit per layer index.
 */
using UnityEngine;

public class LayerMaskHelper
{
    public static int OnlyIncluding(params int[] layers)
    {
        return MakeMask(layers);
    }

    public static int EverythingBut(params int[] layers)
    {
        // Inverts the mask; for example, layers 8 and 9 give ~768.
        return ~MakeMask(layers);
    }
    
    public static bool ContainsLayer(LayerMask layerMask, int layer)
    {
        // For example, layer 8 tests bit value 256.
        return (layerMask.value & (1 << layer)) != 0;
    }

    private static int MakeMask(params int[] layers)
    {
        int mask = 0;
        foreach (int layer in layers)
        {
            // The & 0x1F keeps the shift within 0..31; layers 8 and 9 give 256 | 512 = 768.
            mask |= 1 << (layer & 0x1F);
        }
        return mask;
    }
}
