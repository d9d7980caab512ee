// Stand-in for UnityEngine: renderers hold their materials, sprite, colour, sorting order and line points; nothing is drawn.
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material _sharedMaterial;
        private Material[] _materials;
        // This renderer's own copies; a copy of the renderer makes its own again.
        [NonSerialized]
        private Material _instanceMaterial;
        [NonSerialized]
        private bool _materialsOwned;

        public int sortingOrder { get; set; }

        // The material shared with other renderers; a renderer never given one has a blank default.
        public Material sharedMaterial
        {
            get
            {
                if (_sharedMaterial == null)
                {
                    _sharedMaterial = new Material();
                    if (_materials == null || _materials.Length == 0)
                    {
                        _materials = new Material[] { _sharedMaterial };
                    }
                    else
                    {
                        _materials[0] = _sharedMaterial;
                    }
                }
                return _sharedMaterial;
            }
            set { SetShared(new Material[] { value }); }
        }

        // This renderer's own material: a copy of the shared one made on first use, so changing it leaves the shared one alone.
        public Material material
        {
            get
            {
                if (_instanceMaterial == null)
                {
                    _instanceMaterial = new Material(sharedMaterial);
                    _sharedMaterial = _instanceMaterial;
                    _materials = new Material[] { _instanceMaterial };
                    _materialsOwned = true;
                }
                return _instanceMaterial;
            }
            set { SetShared(new Material[] { value }); }
        }

        // All the materials, each this renderer's own copy once read; the first is the one `material` names.
        public Material[] materials
        {
            get
            {
                if (!_materialsOwned)
                {
                    Material[] source = _materials ?? new Material[] { sharedMaterial };
                    _materials = new Material[source.Length];
                    for (int i = 0; i < source.Length; i++)
                    {
                        _materials[i] = source[i] != null ? new Material(source[i]) : null;
                    }
                    _materialsOwned = true;
                    _sharedMaterial = _materials.Length > 0 ? _materials[0] : null;
                    _instanceMaterial = _sharedMaterial;
                }
                Material[] copy = new Material[_materials.Length];
                Array.Copy(_materials, copy, copy.Length);
                return copy;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                SetShared(value);
            }
        }

        private void SetShared(Material[] shared)
        {
            _materials = new Material[shared.Length];
            Array.Copy(shared, _materials, shared.Length);
            _materialsOwned = false;
            _sharedMaterial = shared.Length > 0 ? shared[0] : null;
            _instanceMaterial = null;
        }

        // The world box of what is drawn: with no mesh here, an empty box at the object's position.
        public Bounds bounds
        {
            get { return new Bounds(transform.position, new Vector3(0f, 0f, 0f)); }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public SpriteRenderer()
        {
            color = new Color(1f, 1f, 1f, 1f);
        }

        public Sprite sprite { get; set; }

        public Color color { get; set; }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class ParticleSystemRenderer : Renderer
    {
    }

    public class LineRenderer : Renderer
    {
        private Vector3[] _positions = new Vector3[0];

        public LineRenderer()
        {
            widthMultiplier = 1f;
        }

        public float widthMultiplier { get; set; }

        public int positionCount
        {
            get { return _positions.Length; }
            set
            {
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                Array.Resize(ref _positions, value);
            }
        }

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= _positions.Length)
            {
                throw new ArgumentOutOfRangeException("index");
            }
            _positions[index] = position;
        }
    }
}
