using UnityEngine;
using BMCommon;
using PriveLio;

/// <summary>
/// Shows a promotion plan's first shop item, with its price and first reward count, and delivers
/// the gift on OK.
/// </summary>
public class GiftPopupHandler : MonoBehaviour, IPopupWnd
{
	public TextMesh count;
	public TextMesh price;
	public TextMesh message;

	PromotionPlanner.Plan plan;

	// Use this for initialization
	void Awake()
	{
	}

	void OnDestroy()
	{

	}

    public void DoDataExchange()
    {

    }

    public void OpenStorePopup()
	{
	}

	public void OnEnterPopup(object param)
	{
		Messenger<bool>.Broadcast("REQUEST_BLUR", true);

		// The popup's own gameObject is rejected as a parameter and logged; plan then stays
		// unchanged.
		if(param == (object)this.gameObject)
        {
			Debug.LogError("GiftPopup Param error");
			return;
        }

        plan = (PromotionPlanner.Plan)param;
        // A plan with no items closes the popup at once.
        if(plan.items.Length <= 0)
        {
            Scene.ClosePopup("GiftPopup");
            return;
        }

		// Only the first item is shown; its price and first reward count come from the shop's
		// record for that ID.
		ShopItem item = Context.UncleBill.GetShopItemByID(plan.items[0].item);
		price.text = string.Format("{0}", item.price);
		count.text = string.Format("{0}", item.rewards[0].count);

		message.text = string.Format("{0}", plan.text);
	}


	public void OnLeavePopup()
	{
		Messenger<bool>.Broadcast("REQUEST_BLUR", false);

	}





	private void OnEscape()
	{
		Sound.Play("sfx3-btn-next");
        Scene.ClosePopup("GiftPopup");
	}


	private void OnClickOK(tk2dUIItem item)
	{
		Sound.Play("sfx3-btn-next");

		// plan can still be null if every entry so far returned early.
		if(plan != null)
        {
			plan.DeliverGift();
        }

        Scene.ClosePopup("GiftPopup");
	}

    

}
