using UnityEngine;

/// <summary>
/// Persistent singleton holding the game's settings and the state of the current run; it lives in
/// the "Menu" scene and later copies destroy themselves.
/// </summary>
public class PlayConfig : MonoBehaviour {

    // boosts bought in the shop for the next run
    public bool Magnetic;
    public bool HeadStart;
    public bool Shield;
    // only coins are generated during bonus time, near the end of the head start
    public bool BonusTime;
    public bool NoAds;
    public bool OneTimeConfig;

    // the current run
    public int Coin;
    public int Cost;
    public int Distance;
    public int BackgroundOrder;

    // tuning
    public int HeadStartDistance = 500;
    public int WarningDistance = 50;
    public int BonusDistance = 100;
    public int MagneticCost = 100;
    public int HeadStartCost = 200;
    public int ShieldCost = 150;
    public int RewardedCoin = 50;

    public static PlayConfig instance = null;

    void Awake()
    {
        if(instance == null)
        {
            instance = this;
        }else if(instance != this)
            Destroy(gameObject);

        DontDestroyOnLoad(gameObject);
    }
}
