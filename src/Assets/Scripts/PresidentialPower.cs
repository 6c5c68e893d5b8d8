/*
 * Holds one power's Lua variable names and its condition-disabled flag.
 */
using UnityEngine;

public class PresidentialPower : MonoBehaviour
{
    public bool isDisabledDueToCondition;
    public string presidentialPowerVariable;
    public string presidentialPowerConditionVariable;
}
