/*
 * Holds one character together with a long aggro value for it.
 */
using UnityEngine;

public class AggroData
{
    public CharacterBase character;
    public long aggroValue;

    public AggroData()
    {
    }

}
