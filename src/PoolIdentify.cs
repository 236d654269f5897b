/*
 * Component that lets a GameObject carry a reference to a Pool.
 */
using UnityEngine;

public class PoolIdentify : MonoBehaviour
{
    public Pool pool;
}
