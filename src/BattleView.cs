/*
 * Empty View subclass that keeps all the base View defaults.
 */
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
public class BattleView : View
{
}
