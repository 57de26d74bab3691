/*
 * RequestPurchase asks the economy controller to deduct Price in the item's Currency. Only when
 * that succeeds does it call buy, which publishes ItemBought and which subclasses extend.
 */
using System;
using UnityEngine;

[Serializable]
  public class Item
  {
    public int Price;

    public Currency Currency;

    public virtual string Name { get; set; }
    
    public virtual Sprite IconSprite { get; set; }

    public virtual Sprite HeaderSprite { get; set; }

    public virtual bool RequestPurchase()
    {

      UnityEngine.Debug.Log("Request a purchase");

      if (EconomyController.Instance.Change(-Price, Currency))
      {
        buy();
        return true;
      }
      else return false;
    }

    protected virtual void buy()
    {
      Events.ItemBought.Publish(this);
    }

}
