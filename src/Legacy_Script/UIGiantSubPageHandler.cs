/*
 * Adds nothing to UICharacterGrowthHandler, so all behavior comes from that base class.
 */
using UnityEngine;

public class UIGiantSubPageHandler : UICharacterGrowthHandler
{

}
