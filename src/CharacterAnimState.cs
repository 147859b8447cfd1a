/*
 * Names coarse animation states a character can be in, with None first.
 */
using UnityEngine;

public enum CharacterAnimState { None, Idle, Walk, Run, Other }
