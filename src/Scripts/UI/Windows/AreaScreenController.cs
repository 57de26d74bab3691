/*
 * Runs the area purchase window. Invoke reads the area model from parameter 0 and the buy callback
 * from parameter 1, then fills the view. Start wires the buy button to pay the soft-currency price
 * and opens a NotEnoughMoney popup when payment fails. Both the reward button and that popup's
 * button show a rewarded video whose completion calls onBuy.
 */
using System;
using UnityEngine;

public class AreaScreenController : WindowController
{
	private AreaModel model;
	private Action onBuy;

	public override void Invoke()
	{
		base.Invoke();
		
		model = InitialParameters[0] as AreaModel;
		onBuy = InitialParameters[1] as Action;

		(View as AreaScreenView).Initialize(model.LocalizedName, model.Price);
	}

	private void Start()
	{
		(View as AreaScreenView).AddCallbacks(
			() =>
			{
    			// The price is passed negated, and onBuy runs only when Change returns true.
    			if (EconomyController.Instance.Change(-model.Price, Currency.Soft))
				{
					onBuy();
				}
				else
				{
                    SharedPopupModel popupModel = new SharedPopupModel
                    {
                        Button = new ButtonModel
                        {
                            Callback = showAd,
                            IsDefault = false,
                            Text = "Common.Watch"
                        },
                        TitleText = "NotEnoughMoneyScreen.Title",
                        UpperContentText = "NotEnoughMoneyScreen.Text",
                        CrossVisible = true                        
                    };

                    UiController.ShowWindow(WindowName.NotEnoughMoney, popupModel);
                }

                
			},
			
			showAd
		);
	}

	private void showAd()
	{
		// onBuy is handed over as the reward callback, so watching the video buys the area without
		// payment.
		AdsService.ShowRewardedVideo(AdPlacement.Area, onBuy);
    }

	private void unlockArea()
	{

	}
}
