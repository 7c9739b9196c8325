/*
 * Unity component exposing a public integer amount; Start and Update are empty.
 */
using UnityEngine;

public class BetChangeButton : MonoBehaviour
{

    public int BetChangeAmount;
    void Start()
    {

    }

    void Update()
    {

    }
}
