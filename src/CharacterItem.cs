using UnityEngine;
using UnityEngine.UI;

public class CharacterItem : MonoBehaviour
{
    public Button BTN_CHOOSE;
    public Image IMG_AVATAR;
    public Image IMG_BG;
    public GameObject OBJ_CHOOSED;

    /// <summary>
    /// A locked fighter shows a black avatar on a grey background.
    /// </summary>
    public void ShowData(string image, bool unlocked)
    {
        IMG_AVATAR.sprite = Resources.Load<Sprite>(image);
        IMG_AVATAR.color = unlocked ? Color.white : Color.black;
        IMG_BG.material = unlocked ? null : SingletonMono<GlobalGUI>.I.GrayscaleMaterial;
    }

    public void SetChoosed(bool choosed)
    {
        OBJ_CHOOSED.SetActive(choosed);
    }
}
