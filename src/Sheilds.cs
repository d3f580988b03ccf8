/*
 * Declares a MonoBehaviour component that holds no fields and runs no code.
 */
using UnityEngine;

public class Sheilds : MonoBehaviour
{

}
