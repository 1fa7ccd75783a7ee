/*
 * Shows exactly one of the menu and arcade UI roots, hiding the other.
 */
using UnityEngine;

public class UI2DManager : SingletonMono<UI2DManager>
{
    public enum UI2D
    {
        MENU,
        ARCADE
    }

    public GameObject menuUI;
    public GameObject arcadeUI;

    public void ShowUI(UI2D ui)
    {
        menuUI.SetActive(ui == UI2D.MENU);
        arcadeUI.SetActive(ui == UI2D.ARCADE);
    }
}
