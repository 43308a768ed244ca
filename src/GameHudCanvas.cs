/*
 * Runs the gameplay HUD. Each frame it reads the player's LifeModule to size and tint the life
 * bar, and it shows the charge counters, shield button, score multiplier, overdrive timer and coin
 * counter. Damage feedback uses Go tweens that animate this class's own BarHeight, DamageEffect
 * and DamageEffectScreenFlash properties by name. Awake sets the static Instance, finds the tagged
 * player and waits for scene loading. Initialize must then be called to capture the damage
 * sprites' original state, set up the charge displays and start AppearAnimation. It also drives
 * the pause popup, intro bars, game-over and revive popups (relabelling texts and choosing a coin
 * or GameAnalytics.GGInt path), FyberPlugin video callbacks, scene exits and analytics events.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using GameAnalyticsSDK;
using System;
//------------------------------------------------------------
// SECTION 1 : GENERIC DEFINITIONS
//------------------------------------------------------------

public class GameHudCanvas : MonoBehaviour
{
    //--------------------------------------------------------------------------------------
    // GameHudCanvas.Instance
    // 获取GameHudCanvas实例
    public static GameHudCanvas Instance { get; protected set; }
    //--------------------------------------------------------------------------------------
    
    public HUDPlayerGamePlay hudGamePlay;                       /// The script computing hud gameplay stuff
    public MoneyPauseGamePlay hudMoneyPause;                    /// The script computing hud gameplay pause stuff
    public GameObject contain;                       //左上侧距离进度条的父物体
    public GameObject renderPanel;                              /// The panel containing the 3d robot
    public GameObject loadingVideoPupUp;                        /// loading video popup
    public Transform hudParent;                                 /// The panel to use as hud parent
    public GameObject gameOver;                                 /// The content for game over interaction
    public GameObject saveMePopUp;                              /// The popup to save ones life
    public PopUpController preGameOver;                                 /// The content for game over interaction
    public PopUpController preGameOverOnline;                                 /// The content for game over interaction
    /// <summary>
    /// Opened by WatchVideo when a paid revive is requested with fewer than 200 battery cells.
    /// </summary>
    public PopUpController store;
    /// <summary>
    /// The counter text is read back with int.TryParse by the counting helpers; text that fails to
    /// parse counts as 0.
    /// </summary>
    public Text coins;
    public RotatoryElement robotRenderPanel;                    /// The component to control the rotatory element used to render the character

    public BravoText overdriveSeconds;                          /// Overdrive seconds left meter
    public GameObject consumablePropertiesParent;               /// The object holding all the consumable properties charges gui

    public SpriteButton shield;                                 /// Shield active button

    public SpriteBorderButton pauseButton;                      /// The button pause
    public PanelPauseCanvas popUpPause;                         /// pause popup

    public Transform upperBar;                                  /// The upperBar tranform
    public Transform lowerBar;                                  /// The lowerBar transform
    public HudFillableElements armorCharges;                    /// The armor charges
    public HudFillableElements shieldCharges;                   /// The shield charges
    public HudFillableElements shootsCharges;                   /// The shoots charges

    public exSpriteBorder lifeBar;                              /// LifeBar script object
    public Transform[] elementsToMoveWithBanner;                /// The objects to move depending on banner size
    public float quantityToMoveIfNoBanner;                      /// The quantity to move if the banner is not shown

    public Transform[] animatedTexts;                           /// The transform to be animated in the appear animation

    public exSprite[] affectOnDamage;                           /// The objects affected on damage effect
    public Gradient damageGradient;                             /// Depending on the current life the damage gradient will calculate the color of the hud

    public Renderer damageFlash;                                /// The renderer of the high damage flash plane, used to disable if not playing (optimization)

    public FacebookScores facebookScores;                            /// The facebook scores script object

    public Color metersColor;                                   /// The color to be applied on each hud meter part

    /// <summary>
    /// Each arrow is shown or hidden on its own by the TogglePasive methods and cleared all at once
    /// by DisableAllPasiveArrows.
    /// </summary>
    public GameObject pasiveLeftArrow;
    public GameObject pasiveRightArrow;
    public GameObject pasiveUpArrow;
    public GameObject pasiveDownArrow;

    /// <summary>
    /// Used for unshielded hits in DamageEffectScreenFlash and for the looping warning in
    /// EnableFlashWarning.
    /// </summary>
    public Color damageFlashColor;
    public Color damageShieldFlashColor;                                /// What color to apply to screen flash flash when damage effect

    public EasyFontTextMesh multiplierText;                     /// Score multiplier text gui
    public Renderer multiplierFillBarRenderer;                  /// Score multiplier textfill script bar object
    /// <summary>
    /// Shown by RestryGame when LivesManager reports no lives available.
    /// </summary>
    public GameObject RefillPopUp;

    /// <summary>
    /// Exposed as a property so AppearAnimation's tween can animate it by the name "BarHeight";
    /// each tween step also writes the value through to lifeBar.height.
    /// </summary>
    public float BarHeight {
        get { return this.barHeight; }
        set {
            this.barHeight = value;
            this.lifeBar.height = value;
        }
    }
    /// <summary>
    /// DoDamageEffect tweens this by name from 0 to 0.5. Each set recolours every affectOnDamage
    /// sprite from damageGradient at that value and gives it a fresh random noise between 0.3 and
    /// 1, so the sprites flicker while the tween runs.
    /// </summary>
    public float DamageEffect {
        get { return this.damageEffect; }
        set {
            this.damageEffect = value;
            foreach (exSprite sprite in this.affectOnDamage) {
                this.ApplyHudColorAndNoise(sprite, this.damageGradient.Evaluate(value), UnityEngine.Random.Range(.3f, 1f));
            }
        }
    }
    /// <summary>
    /// Tweened from 1 down to 0 and used as the flash alpha. For example, at 0.4 the flash plane
    /// shows damageFlashColor, or damageShieldFlashColor after a shielded hit, at 40% opacity.
    /// </summary>
    public float DamageEffectScreenFlash {
        get { return this.damageFlashEffect; }
        set {
            this.damageFlashEffect = value;
            Color color = this.damageFlashColor;
            if (this.shieldDamage) {
                color = this.damageShieldFlashColor;
            }
            color.a = value;
            this.damageFlash.material.color = color;
        }
    }

    private RunbotPlayer runbotPlayer;
    private LifeModule playerLifeModule;
    private Vector3 upperBarOriginalPosition;
    private Vector3 lowerBarOriginalPosition;
    private float originalLifeBarHeight;
    /// <summary>
    /// Set partway through AppearAnimation. Until then Update leaves lifeBar.height to the
    /// BarHeight tween instead of sizing it from life.
    /// </summary>
    private bool appearAnimationEnded;
    private float timeBetweenRandoms;

    /// <summary>
    /// Makes only the first ToggleHud call schedule DelayedHudDisable.
    /// </summary>
    private bool toggleHudFirstTime = true;

    /// <summary>
    /// Captured in Initialize, index-aligned with affectOnDamage. DoDamageEffectCompleted restores
    /// each sprite from these, so Initialize has to run before the first damage effect finishes.
    /// </summary>
    private Color[] originalColors;
    private Vector3[] originalPositions;

    /// <summary>
    /// Non-null while a tween runs. DoDamageEffect checks these to avoid stacking a second tween,
    /// and the completion handlers set them back to null.
    /// </summary>
    private Tween damageEffectTween;
    private Tween damageFlashTween;
    private float barHeight;
    private float damageEffect;
    private float damageFlashEffect;
    private bool shieldDamage;
    /// <summary>
    /// Holds the last new balance from onBatteryBankChangedEvent; the coin counter animations count
    /// toward it.
    /// </summary>
    private int coinsAux;
    /// <summary>
    /// Re-shown together with its parent when a rewarded video is unavailable or aborted; it is
    /// skipped while null.
    /// </summary>
    private GameObject currentPopUp;
    bool spend = false; ///分享是否使用货币购买
    /// <summary>
    /// The private setter has an empty body, so spend changes only inside isRevivepop and
    /// WatchVideo.
    /// </summary>
    public bool spendForRevive {
        get { return spend; }
        private set { }
    }
    /// <summary>
    /// Clears the static reference so it does not point at a destroyed component.
    /// </summary>
    private void OnDestroy () {
        Instance = null;
    }
    void Awake()
    {
        Instance = this;

        // Detaching the render panel means its transform and active state no longer follow this
        // canvas hierarchy.
        this.renderPanel.transform.parent = null;
        // DisableIntroModeCompleted restores this world position after the slide-out tween.
        this.lowerBarOriginalPosition = this.lowerBar.position;
        this.originalLifeBarHeight = this.lifeBar.height;

        // Needs an object tagged "Player" that carries RunbotPlayer and LifeModule; otherwise the
        // later lookups dereference null.
        this.runbotPlayer = GameObject.FindGameObjectWithTag("Player").GetComponent<RunbotPlayer>();
        this.playerLifeModule = this.runbotPlayer.GetComponent<LifeModule>();

        // The flash renderer stays off until DoDamageEffect or EnableFlashWarning turns it on.
        this.damageFlash.enabled = false;
        Blackboard.Instance.saveData.onBatteryBankChangedEvent += OnBatteriesChangedCanvas;
        this.shield.onTouchUp += HandleShieldonTouchUp;

        // When a scene transition object exists, activation of contain waits for
        // SceneLoader.OnSceneLoaded; otherwise it happens at once.
        RunbotSceneTransition sceneTransition = FindObjectOfType<RunbotSceneTransition>();
        if (sceneTransition != null) {
            SceneLoader.OnSceneLoaded += this.HandleOnSceneLoaded;
        }
        else {
            this.HandleOnSceneLoaded();
        }
    }

    private void HandleOnSceneLoaded() {
        // The handler unsubscribes itself, so each subscription fires it only once.
        SceneLoader.OnSceneLoaded -= this.HandleOnSceneLoaded;

        this.contain.SetActive(true);
    }

    public void Initialize()
    {
        // On the first call, ToggleHud also schedules DelayedHudDisable, which switches both HUD
        // objects off again at the end of the frame.
        this.ToggleHud(true);
        this.MoveHudBasedOnBanner();

        // The colours and positions are captured before any damage tween can change them.
        this.originalColors = new Color[this.affectOnDamage.Length];
        for (int i = 0; i < this.affectOnDamage.Length; i++) {
            this.originalColors[i] = this.affectOnDamage[i].color;
        }
        this.originalPositions = new Vector3[this.affectOnDamage.Length];
        for (int i = 0; i < this.affectOnDamage.Length; i++) {
            this.originalPositions[i] = this.affectOnDamage[i].transform.localPosition;
        }

        // When all three maxima are 0 the whole charges block is hidden. AppearAnimation then sees
        // it inactive and skips the charges slide-in.
        if (this.runbotPlayer.robotSpecs.maxAutoArmorCharges == 0 && this.runbotPlayer.robotSpecs.maxAutoShieldCharges == 0 && this.runbotPlayer.robotSpecs.maxAutoShootCharges == 0)
        {
            this.consumablePropertiesParent.SetActive(false);
        }

        // Each charge type is set up from its max and current counts, or its display is hidden
        // when the max is 0 or less.
        if (this.runbotPlayer.robotSpecs.maxAutoArmorCharges > 0)
        {
            this.armorCharges.Initialize(this.runbotPlayer.robotSpecs.maxAutoArmorCharges, this.runbotPlayer.robotSpecs.currentAutoArmorCharges);
        }
        else
        {
            this.armorCharges.gameObject.SetActive(false);
        }

        if (this.runbotPlayer.robotSpecs.maxAutoShieldCharges > 0)
        {
            this.shieldCharges.Initialize(this.runbotPlayer.robotSpecs.maxAutoShieldCharges, this.runbotPlayer.robotSpecs.currentAutoShieldCharges);
        }
        else
        {
            this.shieldCharges.gameObject.SetActive(false);
        }

        if (this.runbotPlayer.robotSpecs.maxAutoShootCharges > 0)
        {
            this.shootsCharges.Initialize(this.runbotPlayer.robotSpecs.maxAutoShootCharges, this.runbotPlayer.robotSpecs.currentAutoShootCharges);
        }
        else
        {
            this.shootsCharges.gameObject.SetActive(false);
        }

        // The button is hidden only when both cooldown and active time are 0 or less.
        // AppearAnimation uses the opposite test to show it again.
        if (this.runbotPlayer.robotSpecs.shieldCooldown <= 0f && this.runbotPlayer.robotSpecs.shieldActiveTime <= 0f)
        {
            this.shield.gameObject.SetActive(false);
        }

        // During the tutorial, pause and shield stay hidden; AppearAnimation also checks
        // showTutorial before re-showing the shield.
        if (Blackboard.Instance.showTutorial)
        {
            this.pauseButton.gameObject.SetActive(false);
            this.shield.gameObject.SetActive(false);
        }

        this.StartCoroutine(this.AppearAnimation());
    }

    private void OnEnable() {
        // The counter shows relative power items plus saved battery cells.
        this.coins.text = (GameMode.Instance.GetPowerItems(GameMode.COIN_TYPE.Relative) + Blackboard.Instance.saveData.batteryCells).ToString();
    }

    private void OnDisable() {
        Blackboard.Instance.saveData.onBatteryBankChangedEvent -= OnBatteriesChangedCanvas;
    }


    public void OnPauseButton(InputManager.TouchCollision _collisionInfo)
    {
        this.PauseAction();
    }

    public void PauseAction()
    {
        // Flags the player so the tap that opens pause is not also handled as a shoot.
        this.runbotPlayer.skipShootAction = true;

        // Open or close is chosen from the popup's own active state; the analytics event is sent
        // only on open.
        if (!this.popUpPause.gameObject.activeSelf)
        {
            this.popUpPause.Open();
            GameAnalytics.NewDesignEvent("Game:Pause");
        }
        else
        {
            this.popUpPause.Close();
        }
    }

    /// <summary>
    /// Maps the Escape key to PauseAction.
    /// </summary>
    private void Update11()
    {
        bool escape = Input.GetKeyDown(KeyCode.Escape);
        if (escape == true)
        {
            Debug.Log("退出按钮");
            this.PauseAction();
        }
    }

    void Update()
    {
        // While the player is alive and the counter is active, the counter's parent is switched
        // off. After that, isActiveAndEnabled is false, so this runs once until something
        // reactivates it.
        if (GameMode.Instance.runbotPlayer.currentState != RunbotPlayer.CHARACTER_STATES.Dead && this.coins.isActiveAndEnabled)
        {
            Transform parent = this.coins.transform.parent;
            parent.gameObject.SetActive(false);
        }
        // While paused, the life bar keeps its last size and colour.
        if (GameMode.Instance.IsPaused == true)
        {
            return;
        }

        // For example, with originalLifeBarHeight 200 and 25% life, the bar height becomes 50.
        float lifePercentage = this.playerLifeModule.GetPercentage();

        if (this.appearAnimationEnded == true)
        {
            //根据当前机器人血量设置血条长度
            this.lifeBar.height = this.originalLifeBarHeight * lifePercentage;
        }

        Color playerLifeColor = this.runbotPlayer.GetLifeColor(lifePercentage);
        // Only the hue comes from GetLifeColor; alpha is forced to 1 so the bar is always opaque.
        playerLifeColor = new Color(playerLifeColor.r, playerLifeColor.g, playerLifeColor.b, 1f);
        this.lifeBar.color = playerLifeColor;

        // During the first 2 seconds after level load, timeBetweenRandoms climbs with deltaTime
        // and wraps to 0 once it reaches 0.07.
        if (Time.timeSinceLevelLoad < 2)
        {
            if (this.timeBetweenRandoms >= .07f)
            {
                this.timeBetweenRandoms = 0;
            }
            this.timeBetweenRandoms += Time.deltaTime;

        }
        // Pressing Space kills the player, passing this object to Kill.
        if (Input.GetKeyDown(KeyCode.Space))
        {
            this.runbotPlayer.Kill(this.gameObject);
        }
    }

    /// <summary>
    /// Only the new amount is kept; the counter is animated toward it later by the helpers below.
    /// </summary>
    private void OnBatteriesChangedCanvas(int _currentAmount, int _newAmount) {
        this.coinsAux = _newAmount;
    }
    /// <summary>
    /// Adds coinsAux / frac, using integer division, to the shown number. For example, coinsAux 100
    /// and frac 4 add 25 per call. A frac of 0 throws DivideByZeroException.
    /// </summary>
    public void HandlerOnBatteryBankChangedEventDelay(int frac) {
        int coinsArg;
        int.TryParse(this.coins.text, out coinsArg);
        this.coins.text = (coinsArg + coinsAux / frac).ToString();
        this.coins.color = Color.green;
    }

    public void HandleRefreshLess() {
        StartCoroutine( RefreshLess(this.coinsAux));
    }

    /// <summary>
    /// _newAmount / 50 is integer division before the float conversion. For example, 120 gives a
    /// step of 2, so the 50 steps add 100 over about half a second. CalculateResult then replaces
    /// the text with the exact total.
    /// </summary>
    IEnumerator RefreshLess(int _newAmount) {
        float value = _newAmount / 50;
        this.coins.color = Color.red;
        for (int i = 0;i<50;i++) {
            int current;
            int.TryParse(this.coins.text,out current);
            this.coins.text = (current + value).ToString();
            yield return new WaitForSeconds(0.01f);
        }
        CalculateResult();
    }

    /// <summary>
    /// Recomputes the shown total from GameMode and save data, which discards any drift left by the
    /// step animations.
    /// </summary>
    public void CalculateResult() {
        this.coins.text = (GameMode.Instance.GetPowerItems(GameMode.COIN_TYPE.Relative) + Blackboard.Instance.saveData.batteryCells).ToString();
        this.coins.color = Color.white;
    }

    /// <summary>
    /// Enabling is refused once the game is over, but disabling still goes through.
    /// </summary>
    public void ToggleHud(bool _enable)
    {
        if (_enable == true && GameMode.Instance.gameState == GameMode.GAME_STATE.GAME_OVER)
        {
            return;
        }

        this.hudGamePlay.gameObject.SetActive(_enable);
        this.hudMoneyPause.gameObject.SetActive(_enable);

        // On game over, the rendered robot starts rotating even when the HUD is being hidden.
        if (GameMode.Instance.gameState == GameMode.GAME_STATE.GAME_OVER)
        {
            this.robotRenderPanel.activateRotation = true;
        }

        if (this.toggleHudFirstTime == true)
        {
            this.StartCoroutine(this.DelayedHudDisable());
            this.toggleHudFirstTime = false;
        }
    }

    IEnumerator DelayedHudDisable()
    {
        // Whatever the first call passed, both HUD objects end that frame inactive; a later
        // ToggleHud(true), such as from Revive or leaving intro mode, shows them again.
        yield return new WaitForEndOfFrame();

        //不知道为什么需要延迟关闭指南针和血条，这个指南针是一个图集，上面所有的图标只有一个关闭
        this.hudGamePlay.gameObject.SetActive(false);
        this.hudMoneyPause.gameObject.SetActive(false);
    }
    public void OpenGameOverOnline() {
        this.preGameOverOnline.Open();
    }
    /// <summary>
    /// Start11 runs after Open. GetComponentsInChildren without arguments skips inactive objects,
    /// so only children active at that point are relabelled.
    /// </summary>
    public void OpenGameOverOffline()
    {
        this.preGameOver.Open();
        Start11();
        this.GGOffline();
    }

    /// <summary>
    /// Clears GGIsReward, then calls the Java method GGinit on the current activity through
    /// UnityPlayer.currentActivity.
    /// </summary>
    public void androidGGinit() {
        GameAnalytics.GGIsReward = false;
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("GGinit");
    }

    void GGOffline() {
        // The Android call happens only when GGInt equals "3".
        bool logo = GameAnalytics.GGInt == "3";
        if (logo)
        {
            this.androidGGinit();
        }
    }

    void Start11()
    {
        // Walks every active Transform under preGameOver, the root included, replacing known
        // English labels and hiding certain named objects.
        Transform[] previous_content = preGameOver.transform.GetComponentsInChildren<Transform>();
        int i = 0;
        while (i < previous_content.Length)
        {
            Debug.Log("离线卡片界面" + previous_content[i].name + i);
            if (previous_content[i].GetComponent<UnityEngine.UI.Text>() != null)
            {
                Debug.Log("111文本" + previous_content[i].GetComponent<UnityEngine.UI.Text>().text);
                // The checks run one after another on the current text; none of the replacements
                // matches a later key, so at most one applies per label.
                if (previous_content[i].GetComponent<UnityEngine.UI.Text>().text == "WELL DONE!")
                {
                    previous_content[i].GetComponent<UnityEngine.UI.Text>().text = "干得漂亮！"; ;

                }
                if (previous_content[i].GetComponent<UnityEngine.UI.Text>().text == "You just passed")
                {
                    previous_content[i].GetComponent<UnityEngine.UI.Text>().text = "你刚跑过了"; ;

                }
                if (previous_content[i].GetComponent<UnityEngine.UI.Text>().text == "CONTINUE")
                {
                    previous_content[i].GetComponent<UnityEngine.UI.Text>().text = "继续"; ;

                }
            }
            // The "Photo" element is made invisible three ways: its Image is set to transparent
            // and disabled, and any Renderer gets a material colour with alpha 0.
            if (previous_content[i].name == "Photo")
            {
                if (previous_content[i].GetComponent<UnityEngine.UI.Image>() != null)
                {
                    Debug.Log("进入图片？");
                    previous_content[i].gameObject.GetComponent<UnityEngine.UI.Image>().color = new Color(0f, 0f, 0f, 0f);
                    previous_content[i].gameObject.GetComponent<UnityEngine.UI.Image>().enabled = false;
                }
                if (previous_content[i].GetComponent<MeshRenderer>() != null)
                {
                    Debug.Log("进入图片11？");
                }
                if (previous_content[i].GetComponent<Renderer>() != null)
                {
                    Debug.Log("进入图片22？");

                    previous_content[i].GetComponent<Renderer>().material.color = new Color(255f, 255f, 255f, 0f);
                }
            }
            // Scaling to zero hides these elements while leaving them active.
            if (previous_content[i].name == "Marco")
            {
                previous_content[i].localScale = Vector3.zero;
            }
            if (previous_content[i].name == "Button Facebook Connect")
            {
                previous_content[i].localScale = Vector3.zero;
            }
            i++;
        }
    }

    public void SaveMePopUp()
    {
        // The popup is activated first so that ReviveUI's GetComponentsInChildren can find its
        // children.
        this.saveMePopUp.SetActive(true);
        this.ReviveUI();
    }

    private void ReviveUI()
    {
        Transform[] images = saveMePopUp.transform.GetComponentsInChildren<Transform>();
        int i = 0;
        while (i < images.Length)
        {
            Debug.Log("gg复活按钮" + images[i].name+i);
            if (images[i].GetComponent<UnityEngine.UI.Text>()!=null) {
                Debug.Log("文本"+ images[i].GetComponent<UnityEngine.UI.Text>().text+"空");
                if (images[i].GetComponent<UnityEngine.UI.Text>().text == "YOU DIED!")
                {
                    images[i].GetComponent<UnityEngine.UI.Text>().text = "你已阵亡!";

                }
                // When GGInt is neither "2" nor "3", the button reads as a 200-coin revive;
                // otherwise it reads as a free revive. This matches the branches taken in
                // WatchVideo.
                if (images[i].GetComponent<UnityEngine.UI.Text>().text == "Watch Video")
                {
                    if (GameAnalytics.GGInt != "2"&& GameAnalytics.GGInt != "3")
                    {
                        images[i].GetComponent<UnityEngine.UI.Text>().text = "200金币复活";
                    }
                    else
                    {
                        images[i].GetComponent<UnityEngine.UI.Text>().text = "免费复活";
                    }
                   
                }
                if (images[i].GetComponent<UnityEngine.UI.Text>().text == "SAVE ME!")
                {
                    images[i].GetComponent<UnityEngine.UI.Text>().text = "复活";

                }
                if (images[i].GetComponent<UnityEngine.UI.Text>().text == "CONTINUE")
                {
                    images[i].GetComponent<UnityEngine.UI.Text>().text = "继续";

                }
                   
            }
            // When GGInt is "0" or "1", any child named "video" is hidden by scaling it to zero.
            if (GameAnalytics.GGInt == "0" || GameAnalytics.GGInt == "1") {
                if (images[i].name == "video") {
                    images[i].localScale = Vector3.zero;
                }
            }
            
              i++;
        }
    }
    

    public void ToggleIntroMode(bool _enable)
    {
        // The HUD is the inverse of intro mode: shown when intro mode ends, hidden when it begins.
        this.ToggleHud(!_enable);

        if (_enable == true)
        {
            this.upperBar.gameObject.SetActive(true);
            this.lowerBar.gameObject.SetActive(true);

            // Go.from animates each bar from 100 units off-screen back to its current position
            // over 0.5 seconds.
            Go.from(this.upperBar, .5f, new TweenConfig().localPosition(this.upperBar.localPosition + Vector3.up * 100, false));
            Go.from(this.lowerBar, .5f, new TweenConfig().localPosition(this.lowerBar.localPosition + Vector3.down * 100, false));
        }
        else
        {
            // Only the upper tween has a completion handler; since both last 0.5 seconds, that
            // handler hides and resets both bars.
            Go.to(this.upperBar, .5f, new TweenConfig().localPosition(this.upperBar.localPosition + Vector3.up * 100, false).onComplete(this.DisableIntroModeCompleted));
            Go.to(this.lowerBar, .5f, new TweenConfig().localPosition(this.lowerBar.localPosition + Vector3.down * 100, false));
        }
    }

    public void Revive()
    {
        // If the game state is still GAME_OVER, ToggleHud ignores this, but the appear animation
        // still replays.
        this.ToggleHud(true);
        this.StartCoroutine(this.AppearAnimation());
    }

    private void DisableIntroModeCompleted(AbstractTween _tween)
    {
        this.upperBar.gameObject.SetActive(false);
        this.lowerBar.gameObject.SetActive(false);
        this.upperBar.position = this.upperBarOriginalPosition;
        this.lowerBar.position = this.lowerBarOriginalPosition;
    }

    /// <summary>
    /// Only the branch without a banner moves elements, and it is always taken in the editor.
    /// </summary>
    private void MoveHudBasedOnBanner()
    {
        if (Blackboard.Instance.adsEnabled == true && Blackboard.Instance.enableBanner == true && Application.isEditor == false)
        {
            foreach (Transform hudElement in this.elementsToMoveWithBanner)
            {
                
            }
        }
        else
        {
			// Needs a Camera on this object. Screen point (0,0) is the bottom-left corner, so each
			// element's y is set to that edge plus half its BoxCollider height. That rests the
			// collider's lower edge on the screen edge when the collider is centred on the
			// transform.
			Vector3 topLeft = GetComponent<Camera>().ScreenToWorldPoint(new Vector3(0, 0, 0));
            foreach (Transform hudElement in this.elementsToMoveWithBanner)
            {
				float yDistance = hudElement.GetComponent<BoxCollider>().bounds.size.y / 2;
				hudElement.position = new Vector3(hudElement.position.x, topLeft.y + yDistance, hudElement.position.z);
            }
        }
    }

    public void RefreshHudPositionBsedOnAds()
    {
        foreach (Transform hudElement in this.elementsToMoveWithBanner)
        {
        }
    }

    public void SetDistance(float _distance) {
        _distance = Mathf.Max(0f, _distance);
		string text = _distance.ToString();
		int pointIndex = text.IndexOf('.');
		
		if(pointIndex != -1){
			text = text.Substring(0,pointIndex);
		}
    }

    public void SetPowerItems(int _quantity) {
    }

    /// <summary>
    /// The text punches to 1.45 times its scale and back: a ping-pong tween with 2 iterations of
    /// 0.125 seconds each.
    /// </summary>
    public void SetScoreMultiplier(float _currentMultiplier, float _progressToNext)
    {
        TweenConfig tween = new TweenConfig();
        TweenConfig tweenProps = tween.scale(this.multiplierText.transform.localScale * 1.45f, false);
        tweenProps.loopType = LoopType.PingPong;
        tweenProps.setIterations(2);
        Go.to(this.multiplierText.transform, 0.125f, tweenProps);
        // Format example: a multiplier of 2 shows "X2", and 1.5 shows "X1.5".
        this.multiplierText.Text =string.Format("X{0}",_currentMultiplier);
        // The shader cut is the inverse of progress; for example, 25% progress to the next
        // multiplier gives _AlphaCut 0.75.
        this.multiplierFillBarRenderer.material.SetFloat("_AlphaCut", 1f-_progressToNext);
    }

    public void SetOverdriveTime(float _time)
    {
        this.overdriveSeconds.gameObject.SetActive(true);
        this.overdriveSeconds.SetColor(Color.red);

		// Keeps one decimal digit. For example, 3.4567 becomes "3.4s" and 3 becomes "3s". Where
		// the culture's decimal separator is not '.', the full string is used.
		string text = _time.ToString();
		int pointIndex = text.IndexOf('.');
		
		if(pointIndex != -1){
			text = text.Substring(0,pointIndex + 2);
		}
		
        this.overdriveSeconds.SetText( text + "s");

        // Every overdrive tick also triggers the damage visuals.
        this.DoDamageEffect();
    }

    public void DisableOverdrive()
    {
        this.overdriveSeconds.gameObject.SetActive(false);
    }

    void HandleShieldonTouchUp(InputManager.TouchCollision _collisionInfo)
    {
        // Flags the touch so it is not also handled as a shoot, then disables the button for the
        // robot's shield cooldown.
        this.runbotPlayer.skipShootAction = true;

        this.runbotPlayer.EnableShield(false);
        this.shield.GetComponent<HudShield>().DisableShieldButton(runbotPlayer.robotSpecs.shieldCooldown);
        int rank = (int)Blackboard.Instance.GetComponent<ExperienceModule>().GetRank(Blackboard.Instance.saveData.playerExperience);
    }

    /// <summary>
    /// Marks the revive as paid whenever GGInt is neither "2" nor "3". Nothing in this class sets
    /// spend back to false.
    /// </summary>
    private void isRevivepop()
    {
        if (GameAnalytics.GGInt != "2" && GameAnalytics.GGInt != "3") {
            spend = true;
        }
    }

    /// <summary>
    /// The first call with GGInt "2" or "3" gives a free revive through SpinADS3; every later call,
    /// and every call with other GGInt values, charges 200 soft coins. Both branches relabel the
    /// "WatchVideo" text to show the 200-coin cost for the next tap.
    /// </summary>
    public void WatchVideo(GameObject popUp) {
        GameObject regibot = popUp.gameObject;
        isRevivepop();
        if (!spend) {
            spend = true;

            foreach (Text t in popUp.GetComponentsInChildren<Text>())
            {
                if (t.gameObject.name == "WatchVideo")
                {
                    t.text = "200 金币";
                }
            }
            SpinADS3(regibot);
        }
        else
        {
            foreach (Text t in popUp.GetComponentsInChildren<Text>())
            {
                if (t.gameObject.name == "WatchVideo")
                {
                    t.text = "200 金币";
                }

            }
            // With at least 200 cells, 200 are deducted through SetBankData before the popup
            // closes and GameMode revives. With fewer, the store opens and no revive happens.
            if (Blackboard.Instance.saveData.batteryCells >= 200)
            {
                Blackboard.Instance.saveData.SetBankData(RunbotSaveGame.COIN_TYPES.Soft, -200);
                regibot.SetActive(false);
                GameMode.Instance.Revive();
                GameAnalytics.NewDesignEvent("Game:Try:Spend");
            }
            else {
                store.Open();
            }
        }
    }
    
    /// <summary>
    /// From WatchVideo this is reached only when GGInt is "2" or "3". In that case the revive waits
    /// for GameAnalytics' androidGGinit callback and happens only if it reports true, after which
    /// GGIsReward is cleared.
    /// </summary>
    private void SpinADS3(GameObject popUp) {
        if (GameAnalytics.GGInt == "2"|| GameAnalytics.GGInt == "3")
        {
            GameAnalytics.GGIsReward = true;
            androidToast1();
            Debug.Log("点击成功2");
            GameAnalytics.instance.androidGGinit((callback) =>
            {
                Debug.Log("点击成功1");
                if (callback==true)
                {
                    GGRevive(popUp);
                    Debug.Log("点击成功");
                    GameAnalytics.GGIsReward = false;
                }
            });

        }
        else
        {
            GGRevive(popUp);
        }

    }

    /// <summary>
    /// Calls the Java method Toast1 on the current Android activity.
    /// </summary>
    public void androidToast1()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("Toast1");
    }

    /// <summary>
    /// Hides the revive popup, revives through GameMode, then calls the Java method Toast2.
    /// </summary>
    public void GGRevive(GameObject popUp){
        GameObject regibot = popUp.gameObject;
        regibot.SetActive(false);
        GameMode.Instance.Revive();
        androidToast2();
    }

    public void androidToast2()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("Toast2");
    }
       

    /// <summary>
    /// Generic so that one method can be unsubscribed from several FyberPlugin callback events with
    /// different argument types.
    /// </summary>
    void OnVideoNotAvariable<T>(T adFormat)
    {
        this.loadingVideoPupUp.SetActive(false);
        if (this.currentPopUp != null) {
            this.currentPopUp.transform.parent.gameObject.SetActive(true);
            this.currentPopUp.SetActive(true);
        }

        // All five subscriptions are removed, so a single ad request is handled at most once by
        // either handler.
        FyberPlugin.FyberCallback.AdFinished -= OnVideoFinished;
        FyberPlugin.FyberCallback.AdNotAvailable -= this.OnVideoNotAvariable;
        FyberPlugin.FyberCallback.NativeError -= this.OnVideoNotAvariable;
        FyberPlugin.FyberCallback.RequestFail -= this.OnVideoNotAvariable;
        FyberPlugin.FyberCallback.VirtualCurrencyError -= this.OnVideoNotAvariable;
    }
    /// <summary>
    /// Only rewarded-video results matter. "CLOSE_FINISHED" revives and records revive missions and
    /// analytics; "CLOSE_ABORTED" re-shows the popup; any other result just hides the loading
    /// popup.
    /// </summary>
    private void OnVideoFinished(FyberPlugin.AdResult result)
    {
        this.loadingVideoPupUp.SetActive(false);

        switch (result.AdFormat)
        {
            case FyberPlugin.AdFormat.REWARDED_VIDEO:
                Debug.Log("video closed with result: " + result.Status + "and message: " + result.Message);
                if (result.Message == "CLOSE_FINISHED")
                {
                    GameMode.Instance.Revive();
                    GameAnalytics.NewDesignEvent("VideoReward:GetReward:Saveme");
                    BravoMissionManager.Instance.IncreaseValue("REVIVE", 1);
                    BravoMissionManager.Instance.IncreaseValue("REVIVE_IN_A_PLAY", 1);
                }
                if (result.Message == "CLOSE_ABORTED")
                {
                    if (this.currentPopUp != null) {
                        this.currentPopUp.transform.parent.gameObject.SetActive(true);
                        this.currentPopUp.SetActive(true);
                    }
                }
                break;

            default:
                break;
        }

        FyberPlugin.FyberCallback.AdFinished -= OnVideoFinished;
        FyberPlugin.FyberCallback.AdNotAvailable -= this.OnVideoNotAvariable;
        FyberPlugin.FyberCallback.NativeError -= this.OnVideoNotAvariable;
        FyberPlugin.FyberCallback.RequestFail -= this.OnVideoNotAvariable;
        FyberPlugin.FyberCallback.VirtualCurrencyError -= this.OnVideoNotAvariable;
    }

    public void OnCloseAnalytics() {
        // Logs the run's total coins as a resource source.
        GameAnalytics.NewResourceEvent(GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource,"Coin",GameMode.Instance.GetPowerItems(GameMode.COIN_TYPE.Total),"Play","end");
        // The design event packs distance, total coins and timeStart minus now in minutes into one
        // colon-separated name. For example, a run started 3 minutes ago gives about -3.
        GameAnalytics.NewDesignEvent("Game:Lose:Finish:"+GameMode.Instance.GetDistance() + ":"+GameMode.Instance.GetPowerItems(GameMode.COIN_TYPE.Total)+":" +(GameMode.Instance.timeStart - DateTime.Now).TotalMinutes);
    }

    public void TogglePasiveLeft(bool _enable)
    {
        this.pasiveLeftArrow.SetActive(_enable);
    }

    public void TogglePasiveRight(bool _enable)
    {
        this.pasiveRightArrow.SetActive(_enable);
    }

    public void TogglePasiveUp(bool _enable)
    {
        this.pasiveUpArrow.SetActive(_enable);
    }

    public void TogglePasiveDown(bool _enable)
    {
        this.pasiveDownArrow.SetActive(_enable);
    }

    /// <summary>
    /// Unlike the Toggle methods, this hides all four arrows together.
    /// </summary>
    public void DisableAllPasiveArrows()
    {
        this.pasiveLeftArrow.gameObject.SetActive(false);
        this.pasiveRightArrow.gameObject.SetActive(false);
        this.pasiveUpArrow.gameObject.SetActive(false);
        this.pasiveDownArrow.gameObject.SetActive(false);
    }

    /// <summary>
    /// Hides the shield, texts, charges and life bar, then reveals them on a timeline. The HUD base
    /// slides in from 600 left; if the charges block was active, it slides in from 2000 right after
    /// 0.5 seconds, and after another 0.4 seconds the charges pop in. The life bar grows over 0.5
    /// seconds, and the texts appear 0.2 seconds apart. For example, with the charges block and 3
    /// texts the sequence takes about 1.8 seconds.
    /// </summary>
    public IEnumerator AppearAnimation()
    {
        Transform hudBase = this.consumablePropertiesParent.transform.parent;
        bool animateChargesZone = false;

        //Disable hud gui
        this.shield.gameObject.SetActive(false);
        foreach (Transform animatedText in this.animatedTexts) {
            animatedText.gameObject.SetActive(false);
        }
        foreach (exSprite border in this.armorCharges.charges)
        {
            border.gameObject.SetActive(false);
        }
        // Indexes charges by each max count, so each charges array needs at least that many
        // entries.
        for (int i = 0; i < this.runbotPlayer.robotSpecs.maxAutoArmorCharges; i++)
        {
            this.armorCharges.charges[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < this.runbotPlayer.robotSpecs.maxAutoShieldCharges; i++)
        {
            this.shieldCharges.charges[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < this.runbotPlayer.robotSpecs.maxAutoShootCharges; i++)
        {
            this.shootsCharges.charges[i].gameObject.SetActive(false);
        }
        this.lifeBar.height = 0;

        //Toggle hud animation
        if (this.consumablePropertiesParent.activeSelf)
        {
            this.consumablePropertiesParent.SetActive(false);
            animateChargesZone = true;
        }
        hudBase.localPositionFrom(.6f, hudBase.localPosition + Vector3.left * 600, false).easeType = EaseType.ExpoOut;
        if (animateChargesZone)
        {
            yield return new WaitForSeconds(.5f);
            this.consumablePropertiesParent.SetActive(true);
            this.consumablePropertiesParent.transform.localPositionFrom(.6f, this.consumablePropertiesParent.transform.localPosition + Vector3.right * 2000, false).easeType = EaseType.ExpoOut;
            yield return new WaitForSeconds(.4f);

            // The three groups run in parallel. A group whose own object is inactive stays
            // invisible even after its charges are activated.
            this.StartCoroutine(this.AnimateCharges(this.armorCharges.charges));
            this.StartCoroutine(this.AnimateCharges(this.shieldCharges.charges));
            this.StartCoroutine(this.AnimateCharges(this.shootsCharges.charges));
        }
        // The shield reappears only for robots with shield cooldown or active time, and never
        // during the tutorial.
        if (this.runbotPlayer.robotSpecs.shieldCooldown > 0 || this.runbotPlayer.robotSpecs.shieldActiveTime > 0)
        {
            if (Blackboard.Instance.showTutorial == false)
            {
                this.shield.gameObject.SetActive(true);
                this.shield.transform.localPositionFrom(.5f, this.shield.transform.localPosition + Vector3.right * 600, false).easeType = EaseType.ExpoOut;
            }
            
        }

        Go.to(this, .5f, new TweenConfig().floatProp("BarHeight", this.originalLifeBarHeight, false)).easeType = EaseType.ExpoOut;
        yield return new WaitForSeconds(.3f);
        // From here Update sizes the bar from current life, taking over from the BarHeight tween.
        this.appearAnimationEnded = true;

        //Animate progress text cards
        foreach (Transform animatedText in this.animatedTexts) {
            // Each text scales up from zero height on Y, one every 0.2 seconds.
            animatedText.gameObject.SetActive(true);
            animatedText.scaleFrom(.4f, new Vector3(animatedText.localScale.x, 0, animatedText.localScale.z), false).easeType = EaseType.ExpoOut;
            yield return new WaitForSeconds(.2f);
        }
    }

    /// <summary>
    /// Activates every entry in the array, 0.15 seconds apart; with 4 charges, the last appears
    /// 0.45 seconds after the first.
    /// </summary>
    private IEnumerator AnimateCharges(exSprite[] _charges)
    {
        foreach (exSprite charge in _charges)
        {
            charge.gameObject.SetActive(true);
            yield return new WaitForSeconds(.15f);
        }
    }

    /// <summary>
    /// Shielded hits only flash. Unshielded hits also tint, add noise and shake the affectOnDamage
    /// sprites. A hit that arrives while a tween is still running only updates shieldDamage, which
    /// changes the flash colour.
    /// </summary>
    public void DoDamageEffect(bool _useShield = false)
    {
        this.shieldDamage = _useShield;
        if (this.damageEffectTween == null && _useShield == false)
        {
            this.DamageEffect = 0f;
            // Sets DamageEffect to 0 first so the tween starts from a known value; the gradient
            // runs from 0 to 0.5 over 0.7 seconds.
            this.damageEffectTween = Go.to(this, .7f, new TweenConfig().floatProp("DamageEffect", .5f, false));
            this.damageEffectTween.setOnCompleteHandler(this.DoDamageEffectCompleted);

            foreach (exSprite elementToAffect in this.affectOnDamage)
            {
                // Each sprite shakes for 0.7 seconds; DoDamageEffectCompleted snaps it back to its
                // captured position.
                Go.to(elementToAffect.transform, .7f, new TweenConfig().shake(Vector3.one * 20, ShakeType.Position, 5, true));
            }
        }
        if (this.damageFlashTween == null)
        {
            // The flash starts fully opaque and fades to 0 over 0.5 seconds; its completion
            // handler decides whether to switch the renderer off.
            this.DamageEffectScreenFlash = 1f;
            this.damageFlash.enabled = true;
            this.damageFlashTween = Go.to(this, .5f, new TweenConfig().floatProp("DamageEffectScreenFlash", 0f, false));
            this.damageFlashTween.setOnCompleteHandler(this.DoDamageFlashEffectCompleted);
        }
    }

    private void DoDamageEffectCompleted(AbstractTween _tween)
    {
        for (int i = 0; i < this.affectOnDamage.Length; i++)
        {
            exSprite sprite = this.affectOnDamage[i];
            // Noise 0 removes the shader effect along with restoring the captured colour.
            this.ApplyHudColorAndNoise(sprite, this.originalColors[i], 0f);
            this.affectOnDamage[i].transform.localPosition = this.originalPositions[i];
        }
        this.damageEffectTween = null;
    }

    private void DoDamageFlashEffectCompleted(AbstractTween _tween)
    {
        // The renderer stays on while the warning Animation started by EnableFlashWarning is still
        // playing.
        if (!this.damageFlash.gameObject.GetComponent<Animation>().isPlaying)
        {
            this.damageFlash.enabled = false;
        }
        this.damageFlashTween = null;
    }

    private void ApplyHudColorAndNoise(exSprite _hudElement, Color _color, float _noise)
    {
        _hudElement.color = _color;
        // Accessing Renderer.material gives this renderer its own material instance; the noise
        // goes into the alpha of "_ColorEffect".
        _hudElement.GetComponent<Renderer>().material.SetColor("_ColorEffect", new Color(1f, 1f, 1f, _noise));
    }

    /// <summary>
    /// Turns the flash into a looping warning through its Animation component, using the unshielded
    /// damage colour.
    /// </summary>
    public void EnableFlashWarning(bool _enable)
    {
        this.damageFlash.enabled = _enable;
        if (_enable == true)
        {
            this.damageFlash.material.color = this.damageFlashColor;
            this.damageFlash.gameObject.GetComponent<Animation>().Play();
        }
        else
        {
            this.damageFlash.gameObject.GetComponent<Animation>().Stop();
        }
    }

    public void PoliceRadioHijacking()
    {
    }

    public void GoToScenePoseEditor() {
        // Goes to the pose editor only when logged in to Facebook with a recorded surpassed
        // player; otherwise it goes to the main menu.
        if (BravoFacebookManager.IsLogged && !string.IsNullOrEmpty(Blackboard.Instance.saveData.lastPlayerSurpassedID))
        {
            GameMode.Instance.ExitGame("PoseEditor", true);
            GameAnalytics.NewDesignEvent("Game:Next:PoseEditor");
        }
        else {
            GameMode.Instance.ExitGame("MainMenu", true);
            GameAnalytics.NewDesignEvent("Game:Next:MainMenu");
        }
    }

    public void GoToMainMenuScene()
    {
        // Restores normal time scale before leaving, in case it was changed.
        Time.timeScale = 1;
        GameMode.Instance.ExitGame("MainMenu", true);
    }
    public void RestryGame() {
        // A retry spends one life; with none left, the refill popup opens instead.
        if (Singleton<LivesManager>.Instance.livesAvailable > 0)
        {
            Singleton<LivesManager>.Instance.SpendLive();
            GameMode.Instance.Retry(true);
            GameAnalytics.NewDesignEvent("Game:Next:Game");
        }
        else {
            this.RefillPopUp.SetActive(true);
        }
        
    }
}
