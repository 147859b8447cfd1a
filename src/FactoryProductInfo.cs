/*
 * Holds a factory product together with its production state.
 */
using UnityEngine;
using QuavaRix;
using QuavaRix.Blueprint;

public class FactoryProductInfo
{
    public FactoryProduct product;
    public FactoryWidget.E_PRODUCT_STATE state;
}
