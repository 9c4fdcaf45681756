// Stand-in for what Unity draws and plays (UnityEngine, UnityEngine.UI, UnityEngine.EventSystems,
// UnityEngine.Rendering) and for TextMeshPro (TMPro). Nothing is drawn or heard: images, texts,
// sprites, materials, meshes, trails, animators and clips hold their values. Particle systems count
// their time alive, masks report their state, and stencil materials keep their settings.
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public class Sprite : Object { }

    public class Mesh : Object { }

    public class AudioClip : Object { }

    public class Material : Object
    {
        readonly Dictionary<string, int> values = new Dictionary<string, int>();
        public Material() { }
        public Material(Material source) { values = new Dictionary<string, int>(source.values); }
        public int GetInt(string property) => values.TryGetValue(property, out int v) ? v : 0;
        public void SetInt(string property, int value) => values[property] = value;
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class TrailRenderer : Component { }

    public class Animator : Behaviour { }

    public class Canvas : Behaviour { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying;
        /// <summary>
        /// Once a clip is set, isPlaying stays true in this stub, unlike Unity, where it turns
        /// false when the clip ends.
        /// </summary>
        public void Play() => isPlaying = clip != null;
    }

    public static class AudioListener
    {
        public static bool pause;
    }

    // Alive from Play (or from waking, with playOnAwake) until its duration has passed on game time,
    // or while a child system is alive.
    public class ParticleSystem : Behaviour
    {
        public bool playOnAwake = true;
        public float duration = 1;
        float playedAt = float.NegativeInfinity;

        void OnEnable()
        {
            if (playOnAwake) Play();
        }

        public void Play() => playedAt = Time.time;
        public bool isPlaying => Time.time - playedAt < duration;

        public bool IsAlive(bool withChildren)
        {
            if (isPlaying) return true;
            if (!withChildren) return false;
            foreach (Transform child in transform)
            {
                ParticleSystem ps = child.GetComponent<ParticleSystem>();
                if (ps != null && child.gameObject.activeInHierarchy && ps.IsAlive(true)) return true;
            }
            return false;
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }
}

namespace UnityEngine.Rendering
{
    public enum StencilOp { Keep, Zero, Replace }
    public enum CompareFunction { Disabled, Never, Less, Equal, LessEqual, Greater, NotEqual, GreaterEqual, Always }
    public enum ColorWriteMask { Alpha = 1, Blue = 2, Green = 4, Red = 8, All = 15 }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public Material material;
    }

    public class MaskableGraphic : Graphic
    {
        [System.NonSerialized] protected bool m_ShouldRecalculateStencil = true;
        [System.NonSerialized] protected int m_StencilValue;
        [System.NonSerialized] protected Material m_MaskMaterial;
        public bool maskable = true;

        public virtual Material GetModifiedMaterial(Material baseMaterial) => baseMaterial;
        public Material materialForRendering => GetModifiedMaterial(material);
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        public float fillAmount = 1;
    }

    public class Text : MaskableGraphic
    {
        public string text = "";
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable { }

    public class Mask : UIBehaviour
    {
        public Graphic graphic => GetComponent<Graphic>();
        public bool MaskEnabled() => IsActive() && graphic != null;
    }

    public static class MaskUtilities
    {
        // The outermost canvas above the transform, or null when there is none.
        public static Transform FindRootSortOverrideCanvas(Transform start)
        {
            Transform root = null;
            for (Transform t = start; t != null; t = t.parent)
            {
                if (t.GetComponent<Canvas>() != null) root = t;
            }
            return root;
        }
    }

    // Stencil materials made from a base material, holding the stencil settings as Unity's UI shader
    // properties.
    public static class StencilMaterial
    {
        public static Material Add(Material baseMat, int stencilID, StencilOp operation, CompareFunction compareFunction, ColorWriteMask colorWriteMask, int readMask, int writeMask)
        {
            // A null base material gives a new material here, unlike Unity, which returns the null
            // base unchanged. This stub also makes a new material on every call, where Unity
            // reuses a cached one for equal settings.
            var m = baseMat == null ? new Material() : new Material(baseMat);
            m.SetInt("_Stencil", stencilID);
            m.SetInt("_StencilOp", (int)operation);
            m.SetInt("_StencilComp", (int)compareFunction);
            m.SetInt("_StencilReadMask", readMask);
            m.SetInt("_StencilWriteMask", writeMask);
            m.SetInt("_ColorMask", (int)colorWriteMask);
            return m;
        }

        /// <summary>
        /// Does nothing in this stub, unlike Unity, which releases a cached stencil material and
        /// destroys it when no user is left.
        /// </summary>
        public static void Remove(Material customMat) { }
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.UI.MaskableGraphic
    {
        public string text = "";
    }

    public class TextMeshProUGUI : TMP_Text { }
}
