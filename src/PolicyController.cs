/*
 * Gates the game on policy acceptance. Start reads the stored flag and either goes straight to
 * game preparation or shows the policy screen. The user's decision on that screen comes back
 * through OnPolicyDecisionMade.
 */
using Core;
using UnityEngine;

public class PolicyController : MonoBehaviour
{
    [SerializeField] private string privacyPolicyUrl;
    [SerializeField] private string termsAndConditionsUrl;
    [SerializeField] private UIController uIController;
    [SerializeField] private GameMode gameMode;

    private void Start()
    {
        if (uIController == null)
        {
            Debug.Log("uIController is null!!");
            return;
        }
        var isPolicyAccepted = GameDataRepository<GameModeEvent>.GetBool(GameModeEvent.IsPolicySigned);
        if (isPolicyAccepted)
        {
            OnPolicyDecisionMade(true);
        }
        else
        {
            uIController.ShowPolicyScreen();
        }
    }
    
    public void OpenTermsAndConditions()
    {
        Application.OpenURL(termsAndConditionsUrl);
    }

    public void OpenPrivacyPolicy()
    {
        Application.OpenURL(privacyPolicyUrl);
    }

    /// <summary>
    /// Accepting saves the flag so later launches skip the screen, closes it and prepares the game;
    /// declining quits, which has no effect in the editor.
    /// </summary>
    public void OnPolicyDecisionMade(bool IsPolicyAccepted)
    {
        if (IsPolicyAccepted)
        {
            GameDataRepository<GameModeEvent>.SaveBool(GameModeEvent.IsPolicySigned, IsPolicyAccepted);
            uIController.ClosePolicyScreen();
            gameMode.PrepareGame();
        }
        else
        {
            Application.Quit();
        }
    }
}
