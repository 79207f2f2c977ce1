// Stand-in for Unity's rendering types (Renderer, MeshRenderer, SkinnedMeshRenderer, Mesh, Material, Texture, Texture2D, WebCamTexture, Light, RenderSettings): hold their values; draw nothing.
namespace UnityEngine
{
    public class Mesh : Object
    {
    }

    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    // Holds its pixels; a blank placeholder is 0 x 0 and reads white.
    public class Texture2D : Texture
    {
        private Color[] mPixels = new Color[0];

        public Texture2D()
        {
        }

        public Texture2D(int pWidth, int pHeight)
        {
            width = pWidth;
            height = pHeight;
            mPixels = new Color[pWidth * pHeight];
        }

        public Color GetPixel(int pX, int pY)
        {
            if (mPixels.Length == 0)
            {
                return Color.white;
            }
            int tX = System.Math.Min(System.Math.Max(pX, 0), width - 1);
            int tY = System.Math.Min(System.Math.Max(pY, 0), height - 1);
            return mPixels[tY * width + tX];
        }
    }

    public struct WebCamDevice
    {
        public string name { get; internal set; }
        public bool isFrontFacing { get; internal set; }
    }

    // No camera device is present.
    public class WebCamTexture : Texture
    {
        public static WebCamDevice[] devices
        {
            get { return new WebCamDevice[0]; }
        }
    }

    public class Material : Object
    {
        public Material()
        {
            color = Color.white;
        }

        public Color color { get; set; }
        public Texture mainTexture { get; set; }
        public Vector2 mainTextureOffset { get; set; }

        // Only the main colour "_Color" is held.
        public Color GetColor(string pName)
        {
            return pName == "_Color" ? color : new Color(0f, 0f, 0f, 0f);
        }
    }

    public class Renderer : Component
    {
        private Material[] mMaterials = new Material[0];

        public bool enabled { get; set; } = true;

        // A renderer without a material gets a blank one on first use.
        public Material material
        {
            get
            {
                if (mMaterials.Length == 0)
                {
                    mMaterials = new Material[] { new Material() };
                }
                return mMaterials[0];
            }
            set { mMaterials = new Material[] { value }; }
        }

        // Reads and writes copy the array, as in Unity.
        public Material[] materials
        {
            get { return (Material[])mMaterials.Clone(); }
            set { mMaterials = (Material[])value.Clone(); }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
        public Transform[] bones { get; set; } = new Transform[0];
        public bool updateWhenOffscreen { get; set; }
    }

    public class Light : Behaviour
    {
    }

    public class RenderSettings : Object
    {
        public static Color fogColor { get; set; }
    }
}
