/*
 * Holds shared UI pieces: loading screen, battle loader and grayscale material.
 */
using UnityEngine;

public class GlobalGUI : SingletonMono<GlobalGUI>
{
    public LoadUIView loadUIView;
    public LoadBattle loadBattle;
    public Material GrayscaleMaterial;
}
