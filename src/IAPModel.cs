/*
 * Holds the serialized product list and looks products up by enum name or by store ID, using an
 * exact ordinal match. Both lookups return the first match, or a new Undefined product with
 * ProductId "Undefined" when nothing matches.
 */
using UnityEngine;
using System.Collections.Generic;

public class IAPModel : MonoBehaviour
{
    [SerializeField] private List<IAPproduct> iAPProducts;

    private static IAPproduct UndefinedProduct =>
        new IAPproduct() {Name = IAPnames.Undefined, ProductId = "Undefined"};

    public IAPproduct GetProduct(IAPnames name)
    {
        foreach (var p in iAPProducts)
        {
            if (p.Name == name)
                return p;
        }

        return UndefinedProduct;
    }

    public IAPproduct GetProduct(string id)
    {
        foreach (var p in iAPProducts)
        {
            if (string.Equals(id, p.ProductId, System.StringComparison.Ordinal))
                return p;
        }

        return UndefinedProduct;
    }

    public List<IAPproduct> GetProducts()
    {
        return iAPProducts;
    }
}
