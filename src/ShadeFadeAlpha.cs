/*
 * Fades a renderer's material colour by lowering the alpha of the named property at Speed per
 * second, restarting from the stored alpha whenever the object is re-enabled.
 */
using UnityEngine;
public class ShadeFadeAlpha : MonoBehaviour
{
    public float Speed = 1f;
    public string ColorPropetyName = "_TintColor";

    private bool IsPlay;
    private Renderer render;
    private Color c;
    private float value;

    // Use this for initialization
    void Start()
    {
        render = GetComponent<Renderer>();
        c = render.material.GetColor(ColorPropetyName);
        value = c.a;
        IsPlay = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (IsPlay)
        {
            value -= Time.deltaTime * Speed;
            render.material.SetColor(ColorPropetyName, new Color(c.r, c.g, c.b, value));
            
        }
    }

    /// <summary>
    /// On first enable this runs before Start, so Start's read of the material sets the real
    /// starting alpha.
    /// </summary>
    void OnEnable()
    {
        IsPlay = true;
        value = c.a;
    }
}
