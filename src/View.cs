using UnityEngine;

/// <summary>
/// ViewManager calls Setup, PreWalkIn, WalkIn, and then WalkedIn after the delay. Leaving runs
/// PreWalkOut, WalkOut, WalkedOut.
/// </summary>
public class View : MonoBehaviour
{

	public ViewIndex viewID;

    //Texture2D được sinh ra có thể phải giải phóng nếu không cần
    public Texture2D[] texturesUnloadWhenDestroy;

    public virtual void Setup(ViewParams viewParams) {
    }

    // Used if View is on top - opened again
    public virtual void Refresh() { }

    public void SwitchingView() {
    }

	//Thực hiện trước khi thực hiện WalkIn
    public virtual bool PreWalkIn(){
        return true;
    }

    //Thực hiện trước khi thực hiện WalkOut
    public virtual bool PreWalkOut(){
        return true;
    }

    // Thực hiện sau khi hoàn tất WalkIn
    public virtual void WalkedIn() { }
    // Thực hiện sau khi hoàn tất WalkOut
    public virtual void WalkedOut() { }

    /// <summary>
    /// ViewManager waits this many seconds before WalkedIn. Zero continues on the next frame.
    /// </summary>
    public virtual float WalkIn() {
        return 0f;
    }

    public virtual float WalkOut() {
        return 0f;
    }
}
