/*
 * Holds an inspector-editable list of weapon entries, each pairing a shop price and in-app
 * purchase flag with gameplay bonuses, display text, sprite and trail color.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Equipment")]
public class Equipment : ScriptableObject
{
    [System.Serializable]
    public struct Attribute
    {
        public int price;
        public int bonusScore;
        public int bonusAttackRange;
        public int weaponSkillCooldownReduce;
        public int uniqueSkillCooldownReduce;
        public string weaponName;
        public string description;
        public bool isInAppPurchase;
        public Sprite weaponGraphic;
        public Color trailColor;
    }
    public Attribute[] attribute;
}
