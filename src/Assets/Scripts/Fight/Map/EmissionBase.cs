/*
 * Draws a line through a list of transforms every frame, using a LineRenderer added to the same
 * GameObject, and styles it as lightning, chain, paired chain or laser. The materials load lazily
 * from MaterialFactory into static fields, so all instances share them. Awake creates the
 * renderer, SetStyle may then switch material and width, and AddPath registers the points that
 * Update writes into the line and scrolls for the chain styles.
 */
using System.Collections.Generic;
using materialFactory;
using UnityEngine;

public class EmissionBase : MonoBehaviour
{
    private static Material m_lightning;

    private static Material m_chain;

    private static Material[] m_chianloves;

    private static Material m_laser;

    public static Material lighting
    {
        get
        {
            if (m_lightning == null)
            {
                m_lightning = MaterialFactory.Instance.GetMaterial("LightningMat");
            }
            return m_lightning;
        }
    }

    public static Material chain
    {
        get
        {
            if (m_chain == null)
            {
                m_chain = MaterialFactory.Instance.GetMaterial("WeaponStreak1");
            }
            return m_chain;
        }
    }

    public static Material[] chainloves
    {
        get
        {
            if (m_chianloves == null)
            {
                // Built on first read and cached, so later reads return the same two materials in
                // the same order.
                m_chianloves = new Material[2];
                m_chianloves[0]=MaterialFactory.Instance.GetMaterial("WeaponStreak13");
                m_chianloves[1] = MaterialFactory.Instance.GetMaterial("WeaponStreak2");
            }
            return m_chianloves;
        }
    }

    public static Material laser
    {
        get
        {
            if (m_laser == null)
            {
                m_laser = MaterialFactory.Instance.GetMaterial("laserMat");
            }
            return m_laser;
        }
    }

    private LineRenderer _lineRenderer;

    private EmissionBaseType _emissionBaseType;

    private int num;

    /// <summary>
    /// Adds the LineRenderer on first read with the lightning material. Awake reads it, so the
    /// component exists before SetStyle, which uses the field directly.
    /// </summary>
    private LineRenderer lineRenderer
    {
        get
        {
            if (_lineRenderer == null)
            {
                _lineRenderer = gameObject.AddComponent<LineRenderer>();
                _lineRenderer.material = lighting;
            }
            return _lineRenderer;
        }
    }


    /// <summary>
    /// Width multipliers are 0.4 for both chain styles, 0.2 for laser, and 1 for lightning or any
    /// other type.
    /// </summary>
    public void SetStyle(EmissionBaseType type)
    {

        _emissionBaseType = type;
        if (type == EmissionBaseType.chain)
        {
            _lineRenderer.material = chain;
            _lineRenderer.widthMultiplier = 0.4f;
        }
        else if (type == EmissionBaseType.chainLove)
        {
            _lineRenderer.materials = chainloves;
            _lineRenderer.widthMultiplier = 0.4f;
        }
        else if (type == EmissionBaseType.laser)
        {
            _lineRenderer.material = laser;
            _lineRenderer.widthMultiplier = 0.2f;
        }
        else
        {
            _lineRenderer.material = lighting;
            _lineRenderer.widthMultiplier = 1f;
        }
    }

    private void Awake()
    {
        LineRenderer lineRenderer = this.lineRenderer;

        if (_emissionBaseType==EmissionBaseType.chain)
        {
            _lineRenderer.material = chain;
        }
        else if(_emissionBaseType==EmissionBaseType.chainLove)
        {
            _lineRenderer.materials = chainloves;
        }
        else
        {
            _lineRenderer.material = lighting;
        }
    }

    private List<Transform> _paths = new List<Transform>();

    public void AddPath(Transform posTf)
    {
        _paths.Add(posTf);
    }

    private void Update()
    {

        int num = 0;

        // The position count follows the list size. Entries whose transform is null are skipped,
        // and the index advances only for points that are written.
        lineRenderer.positionCount = _paths.Count;
        foreach (Transform tf in _paths)
        {
            if (lineRenderer != null && tf != null)
            {
                lineRenderer.SetPosition(num++, tf.position);
            }
        }

        // Frame counter that drives the texture scroll; it is separate from the local index named
        // num above.
        this.num++;
        if (_emissionBaseType == EmissionBaseType.chain)
        {
            // Steps the vertical offset through four quarter positions. For example, num 5 gives 5
            // % 4 + 1 = 2, so y = 0.5, and the sequence cycles 0.25, 0.5, 0.75, 1.0.
            lineRenderer.material.mainTextureOffset = new Vector2(0, 0.25f * ((this.num) % 4 + 1));
        }
        else if (_emissionBaseType == EmissionBaseType.chainLove)
        {
            foreach (Material mat in lineRenderer.materials)
            {
                 // Both chainLove materials scroll horizontally by 0.25 per frame without
                 // wrapping, so after 10 frames x = 2.5.
                 mat.mainTextureOffset = new Vector2(0.25f * this.num, 0);
            }
        }
    }
}
