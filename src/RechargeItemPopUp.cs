/*
 * Shows a recharge-kit popup for a single robot upgrade. Initialize shows it only while that
 * upgrade's level is at most 1. It shows the one icon that matches the upgrade and fills the
 * description with the upgrade's localized name. The close button's touch handler is attached
 * while the popup is enabled and hides it again.
 */
using UnityEngine;
using UnityEngine.UI;

public class RechargeItemPopUp : MonoBehaviour 
{
    public BravoText itemDescription;
    public GameObject reactiveArmor;
    public GameObject autoShoot;
    public GameObject jetpack;
    public GameObject magneticField;
    public GameObject autoShield;
    public SpriteBorderButton closeButton;

    void OnEnable()
    {
        closeButton.onTouch += Close;
    }
    void OnDisable()
    {
        closeButton.onTouch -= Close;
    }

    /// <summary>
    /// When the level is above 1 it returns before anything changes, so the popup keeps whatever
    /// state it already had. Activating the popup here also runs OnEnable, which hooks up the close
    /// button.
    /// </summary>
    public void Initialize(RunbotSaveGame.ROBOT_UPGRADES _upgradeType)
    {
        if (Blackboard.Instance.saveData.GetUpgradeLevel(_upgradeType) > 1)
            return;

        gameObject.SetActive(true);
        // Every icon is hidden first, so only the case selected below ends up visible.
        reactiveArmor.gameObject.SetActive(false);
        autoShoot.gameObject.SetActive(false);
        jetpack.gameObject.SetActive(false);
        magneticField.gameObject.SetActive(false);
        autoShield.gameObject.SetActive(false);

        // Replaces the "[UPGRADE]" token in the localized description with the text looked up
        // under the enum value's name.
        itemDescription.SetKey("RECHARGE_KIT_DESCRIPTION", new string[] { "[UPGRADE]" }, new string[] { LocalizationManager.getInstance().GetText(_upgradeType.ToString()) });

        switch (_upgradeType)
        {
            case RunbotSaveGame.ROBOT_UPGRADES.DefenseReactiveArmor:
                reactiveArmor.gameObject.SetActive(true);
                break;
            case RunbotSaveGame.ROBOT_UPGRADES.WeaponsAutoTargetMissiles:
                autoShoot.gameObject.SetActive(true);
                break;
            case RunbotSaveGame.ROBOT_UPGRADES.SystemsJetpack:
                jetpack.gameObject.SetActive(true);
                break;
            case RunbotSaveGame.ROBOT_UPGRADES.SystemMagneticField:
                magneticField.gameObject.SetActive(true);
                break;
            case RunbotSaveGame.ROBOT_UPGRADES.DefenseAutoShield:
                autoShield.gameObject.SetActive(true);
                break;
            // An upgrade with no icon hides the whole popup again.
            default:
                gameObject.SetActive(false);
                break;
        }
    }
    public void Close(InputManager.TouchCollision _touch)
    {
        gameObject.SetActive(false);
    }
}
