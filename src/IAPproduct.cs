using System;
using UnityEngine.Purchasing;

[Serializable]
public class IAPproduct
{
    public IAPnames Name;
    public string ProductId;
    public ProductType ProductType;
}
