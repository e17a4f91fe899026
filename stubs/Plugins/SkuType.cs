// Stand-in for the native plugin SDK: the kinds of store product.
public enum SkuType
{
    consume
}
