// Stand-in for the cross-promotion ad plug-in, which can't be had here.
public class CrossPromotion : UnityEngine.MonoBehaviour {
    public void ShowPromo() { System.Console.WriteLine("ad: cross-promotion shown"); }
}
