// Stand-in for the ad and billing SDK bridge (not the real SDK): it prints what the game tells it,
// answers unpaid (no order, no reward video), and exit quits.
using UnityEngine;

public class Constant
{
    static Constant instance;

    public static Constant GetInstance => instance ??= new Constant();

    public void changeState(int state) => Debug.Log("Constant.changeState " + state);
    public bool getOrder() => false;
    public bool getReward() => false;
    public void clickYS() => Debug.Log("Constant.clickYS");
    public void moreGame() => Debug.Log("Constant.moreGame");

    public void exit()
    {
        Debug.Log("Constant.exit");
        Application.Quit();
    }
}
