/*
 * Marks one language choice as selected or not by swapping its on and off objects.
 */
using UnityEngine;
using UnityEngine.UI;

public class LanguageButton : MonoBehaviour
{
    public SystemLanguage language;
    public GameObject on;
    public GameObject off;

    public void setSelected(bool select)
    {
        on.SetActive(select);
        off.SetActive(!select);
    }
}
