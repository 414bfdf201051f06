/*
 * Gives press feedback to a button sprite: on press it turns gray and grows to 1.1 scale, and on
 * release it returns to defaultColor and unit scale.
 */
using UnityEngine;

public class XButton : MonoBehaviour
{
    public UIButton button;
    public UISprite xSprite;
    public Color defaultColor = Var.buttonDefaultColorX;
    void Awake()
    {
        if (xSprite == null)
        {
            xSprite = GetComponent<UISprite>();
        }

        if (button == null)
        {
            button = GetComponent<UIButton>();
        }        
    }

    public void OnPress(bool isPressed)
    {
        if (xSprite == null)
            return;

        // A disabled UIButton gets no press feedback.
        if (button != null && !button.enabled)
            return;

        xSprite.color = isPressed ? Color.gray : defaultColor;
        xSprite.transform.localScale = isPressed ? Vector3.one * 1.1f : Vector3.one;
    }
}
