using UnityEngine;

// The recharge view: its product list is shown only when the store's product info was got.
public class RechargePanel : MonoBehaviour
{
    private static RechargePanel instance;

    private void Awake()
    {
        instance = this;
    }

    public static RechargePanel Instance()
    {
        return instance;
    }

    public void Refresh()
    {
        bool gotProductInfo = true.Equals(StoredData.Instance().GetKeyObjValue(Consts.Store_GotProductInfo));
        transform.Find("productList").gameObject.SetActiveRecursively(gotProductInfo);
    }
}
