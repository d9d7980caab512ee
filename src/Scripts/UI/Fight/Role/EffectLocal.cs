/*
 * Keeps localized fight texts readable on a role that can turn around. Each frame the alignment
 * and x scale of every text follow the role's facing, and on every physics step each text is set
 * from the localization key at the same index.
 */
using UnityEngine;
using UnityEngine.UI;

public class EffectLocal : MonoBehaviour
{

    public Text[] texts;
    public string[] keys;

    public RoleBase roleBase;
    private Camera _fightCamera;

    public Camera fightCamera
    {
        get
        {
            if (_fightCamera == null)
            {
                // Looked up by object name on first use and cached after that.
                _fightCamera = GameObject.Find("FightCamera").GetComponent<Camera>();
            }
            return _fightCamera;
        }
    }

    void Awake()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (roleBase != null)
        {
            foreach (var text in texts)
            {
                if (roleBase.roleDirection == RoleDirection.ROLE_DIRECTION_LEFT)
                {
                    text.alignment = TextAnchor.MiddleRight;
                }
                else
                {
                    text.alignment = TextAnchor.MiddleLeft;
                }
                Vector3 scale = text.transform.localScale;
                // The size is forced to 3, made negative when facing left.
                scale.x = roleBase.roleDirection != RoleDirection.ROLE_DIRECTION_LEFT ? 3 : -3;
                text.transform.localScale = scale;
            }
        }
    }

    void FixedUpdate()
    {
        if (texts == null || keys == null)
        {
            return;
        }
        // Texts and keys are paired by index, so arrays of different lengths skip the whole
        // refresh.
        if (texts.Length != keys.Length)
        {
            return;
        }

        for (var i = 0; i < texts.Length; i++)
        {
            texts[i].text = APIGame.LOC_TEXT(keys[i]);
        }

    }
}
