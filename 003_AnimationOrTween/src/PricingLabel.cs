/*
 * Shows a product's price on a pricing widget. UpdateData puts the soft-currency cost, scaled by a
 * multiplier, and the real-money price text into two labels. UpdatePriceIcon_CALL_ON_ENABLE then
 * shows only the parts that have a value and asks the layout to reposition. That refresh does
 * nothing while the object is inactive, so OnEnable runs it again and data set while hidden
 * appears once the widget is shown.
 */
using System;
using UnityEngine;

public class PricingLabel : MonoBehaviour
{
    public UILabel labelCommon;
    public UILabel labelVIP;
    public UILabel labelOr;
    public UISprite spriteCommon;
    public bool isCentered;

    public UITablePositioned layout;

    private int bonesToCommon = 0;
    private Product product;
    private double priceGemsBalanceNoDiscount = 25;
    private int MULTIPLIER = 1;

    private void Awake()
    {
        // Replaces any layout assigned in the Inspector with the one on this same GameObject.
        layout = gameObject.GetComponent<UITablePositioned>();
    }

    private void OnEnable()
    {
        UpdatePriceIcon_CALL_ON_ENABLE();
    }

    public void UpdatePriceIcon_CALL_ON_ENABLE()
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        labelCommon.gameObject.SetActive(bonesToCommon != 0);
        spriteCommon.gameObject.SetActive(bonesToCommon != 0);

        if (labelOr)
        {
            // The separator shows only when both the soft-currency cost and the money price are
            // visible.
            labelOr.gameObject.SetActive((bonesToCommon != 0) && !string.IsNullOrEmpty(labelVIP.text));
        }

        labelVIP.gameObject.SetActive(!string.IsNullOrEmpty(labelVIP.text));

        layout.repositionNow = true;
    }

    public void UpdateData(Product product)
    {
        UpdateData(product, 1);
    }

    public void UpdateData(Product product, int multiplier)
    {
        MULTIPLIER = multiplier;

        this.product = product;
        // For example, bonesCost 5 with multiplier 3 gives 15. The label shows the absolute value,
        // so -15 also reads 15, while zero hides the cost label and its icon.
        bonesToCommon = product.bonesCost * MULTIPLIER;
        labelCommon.text = Mathf.Abs(bonesToCommon).ToString();

        priceGemsBalanceNoDiscount = product.cardsCost * MULTIPLIER;

        if (Platform.IsBlackBox())
        {
            // This overwrites priceText on the passed Product itself, so every holder of that
            // object sees the formatted text.
            product.priceText = StringFormatter.FormatDouble("K", product.priceDollars, 0);
        }

        if (product.priceDollars == 0)
        {
            labelVIP.text = string.Empty;
        }
        else if (!string.IsNullOrEmpty(product.priceText))
        {
            labelVIP.rtlMode = NGUIText.RTLMode.OFF;
            // RTL handling is switched off so the reordered markup from GetNumbersRTLFix is drawn
            // in the order built.
            labelVIP.text = GetNumbersRTLFix(product.priceText);
        }
        else
        {
            labelVIP.text = string.Empty;
        }

        UpdatePriceIcon_CALL_ON_ENABLE();
    }

    public string GetNumbersRTLFix(string input)
    {
        // Moves the span from the first digit to the last digit to the end, after the remaining
        // text wrapped in NGUI colour markup. For "$12.99" the digits are "12.99", the rest is
        // "$", and the result is "[ffeebc]$[-] 12.99". Replace removes every occurrence of that
        // span.
        int startIndex = input.IndexOfAny("0123456789".ToCharArray());
        int endIndex = input.LastIndexOfAny("0123456789".ToCharArray());
        string digits = input.Substring(startIndex, endIndex - startIndex + 1);
        input = input.Replace(digits, string.Empty);
        input = string.Format("[ffeebc]{0}[-] ", input);
        input = input.Insert(input.Length, digits);
        return input;
    }
}
