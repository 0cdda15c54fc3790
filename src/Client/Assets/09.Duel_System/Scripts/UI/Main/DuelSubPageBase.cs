/*
 * A shared MonoBehaviour base for the duel main, ranking and reward pages, with no members.
 */
using UnityEngine;

public class DuelSubPageBase : MonoBehaviour {
}
