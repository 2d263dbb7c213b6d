/*
 * Holds a shared skin bitmap and maps each skin part to its source rectangle in that bitmap.
 * Initialize does nothing, so SkinBmp has to be assigned elsewhere before GetSkinBmp returns
 * anything but null. Dispose frees the bitmap and resets the field to null.
 */
using System.Drawing;

namespace AddinExpress.AddIns.xlFillBlankCells
{
    public static class ResourcesManager
    {
        public static Bitmap SkinBmp;

        public static void Initialize()
        {
        }

        public static void Dispose()
        {
            if (ResourcesManager.SkinBmp != null)
                ResourcesManager.SkinBmp.Dispose();
            // Reset to null so a later Dispose or GetSkinBmp does not touch a disposed bitmap.
            ResourcesManager.SkinBmp = null;
        }
        public static Bitmap GetSkinBmp()
        {
            return SkinBmp;
        }

        public static Rectangle GetSkinPart(SkinParts Part)
        {
            // Each node piece is a strip 2 pixels wide and 26 tall starting at y=1. The left,
            // center and right pieces of one state sit 4 pixels apart: normal at x=1, 5, 9;
            // focused at 14, 18, 22; checked at 26, 30, 34.
            switch (Part)
            {
                case SkinParts.NodeLeft:
                    return new Rectangle(1, 1, 2, 26);
                case SkinParts.NodeCenter:
                    return new Rectangle(5, 1, 2, 26);
                case SkinParts.NodeRight:
                    return new Rectangle(9, 1, 2, 26);
                case SkinParts.FocusedNodeLeft:
                    return new Rectangle(14, 1, 2, 26);
                case SkinParts.FocusedNodeCenter:
                    return new Rectangle(18, 1, 2, 26);
                case SkinParts.FocusedNodeRight:
                    return new Rectangle(22, 1, 2, 26);
                case SkinParts.CheckedNodeLeft:
                    return new Rectangle(26, 1, 2, 26);
                case SkinParts.CheckedNodeCenter:
                    return new Rectangle(30, 1, 2, 26);
                case SkinParts.CheckedNodeRight:
                    return new Rectangle(34, 1, 2, 26);
                // Any other part gets an empty rectangle, so drawing from it copies no pixels.
                default:
                    return new Rectangle(0, 0, 0, 0);
            }
        }

    }
}
