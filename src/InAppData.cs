/*
 * Describes one store product: its ID, product type, and an optional discounted variant.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class InAppData
{
    public string ID;
    public ProductType Type;
    public bool HasSaleOffer;
    public string SaleID;
    public int DiscountValue;

    public InAppData(string _id, int _poss_disc_value, ProductType _type) {
        ID = _id;
        // A nonzero discount marks a sale. For example, ("main.second", 30) gets SaleID
        // "main.second.sale" and DiscountValue 30. With a discount of 0, SaleID stays null and
        // DiscountValue stays 0.
        HasSaleOffer = _poss_disc_value != 0;

        if (HasSaleOffer == true)
        {
            SaleID = _id + ".sale";
            DiscountValue = _poss_disc_value;
        }

        Type = _type;
    }
}
