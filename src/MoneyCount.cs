/*
 * Holds a pickup's worth, which MoneyPickuper adds when touched.
 */
using UnityEngine;

public class MoneyCount : MonoBehaviour {
    
    public float moneyCount = 10;
}
