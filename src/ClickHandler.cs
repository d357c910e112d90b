/*
 * Turns a click on a level-select button into a StartLevel message sent to another object. OnClick
 * uses ID to pick one of five world handlers. That handler matches this GameObject's own name
 * against seven button names, fills the shared keyPair with a world label, the level within that
 * world and an overall levelID, and sends keyPair to target. A click leads anywhere only when ID
 * and the name belong to the same world; a name from another world, or an ID outside 1 to 5, makes
 * it do nothing. In every case levelID equals (world − 1) × 7 + level, which runs from 1 to 35
 * across the five worlds.
 */
using UnityEngine;

public class ClickHandler : MonoBehaviour
{
    /// <summary>
    /// Object that receives the StartLevel message; SendMessage calls a method of that name on each
    /// script attached to it.
    /// </summary>
    public GameObject target;
    /// <summary>
    /// World number from 1 to 5. As a public field it is serialized and set per button in the
    /// Inspector, and it must agree with the button's name, since Level_24_Btn responds only when
    /// ID is 3.
    /// </summary>
    public int ID;
    /// <summary>
    /// Reused for every click and overwritten before each send; because each case sets world, level
    /// and levelID together, no value from an earlier click carries into a message.
    /// </summary>
    LevelManager.KeyPair keyPair;

    /// <summary>
    /// Nothing is prepared at start-up, so keyPair keeps its default value until the first matching
    /// click.
    /// </summary>
    void Start()
    {

    }

    /// <summary>
    /// Entry point for a click. It is private and called nowhere in this class, so it runs when
    /// invoked by name through Unity's messaging. The checks are separate ifs rather than else-ifs,
    /// but nothing changes ID between them, so at most one handler runs per click.
    /// </summary>
    void OnClick()
    {
        if (ID == 1)
        {
            ProcessWorld_1();
        }

        if (ID == 2)
        {
            ProcessWorld_2();
        }

        if (ID == 3)
        {
            ProcessWorld_3();
        }

        if (ID == 4)
        {
            ProcessWorld_4();
        }

        if (ID == 5)
        {
            ProcessWorld_5();
        }
    }

    /// <summary>
    /// Handles World1, whose buttons are numbered 01 to 07, so the button number, the level and the
    /// levelID all coincide here.
    /// </summary>
    void ProcessWorld_1()
    {
        // The button is identified by the name of the GameObject this script sits on, so renaming
        // it in the scene changes which level it starts, or stops it starting any.
        System.String btnName = gameObject.name;
        switch (btnName)
        {
            case "Level_01_Btn":
                keyPair.world = "World1";
                keyPair.level = 1;
                keyPair.levelID = 1;
                // DontRequireReceiver keeps Unity from logging an error when no script on target
                // has a StartLevel method; the message then simply goes nowhere.
                target.SendMessage("StartLevel", keyPair, SendMessageOptions.DontRequireReceiver);
                break;
            case "Level_02_Btn":
                keyPair.world = "World1";
                keyPair.level = 2;
                keyPair.levelID = 2;
                target.SendMessage("StartLevel", keyPair, SendMessageOptions.DontRequireReceiver);
                break;
            case "Level_03_Btn":
                keyPair.world = "World1";
                keyPair.level = 3;
                keyPair.levelID = 3;
                target.SendMessage("StartLevel", keyPair, SendMessageOptions.DontRequireReceiver);
                break;
            case "Level_04_Btn":
                keyPair.world = "World1";
                keyPair.level = 4;
                keyPair.levelID = 4;
                target.SendMessage("StartLevel", keyPair, SendMessageOptions.DontRequireReceiver);
                break;
            case "Level_05_Btn":
                keyPair.world = "World1";
                keyPair.level = 5;
                keyPair.levelID = 5;
                target.SendMessage("StartLevel", keyPair, SendMessageOptions.DontRequireReceiver);
                break;
            case "Level_06_Btn":
                keyPair.world = "World1";
                keyPair.level = 6;
                keyPair.levelID = 6;
                target.SendMessage("StartLevel", keyPair, SendMessageOptions.DontRequireReceiver);
                break;
            case "Level_07_Btn":
                keyPair.world = "World1";
                keyPair.level = 7;
                keyPair.levelID = 7;
                target.SendMessage("StartLevel", keyPair, SendMessageOptions.DontRequireReceiver);
                break;
            // Any other name, including the buttons of other worlds, lands here and sends nothing.
            default:
                break;
        }
    }

    /// <summary>
    /// World2 buttons carry tens digit 1: Level_11_Btn to Level_17_Btn map to levels 1 to 7, and
    /// levelID continues from World1's last value of 7.
    /// </summary>
    void ProcessWorld_2()
    {
        System.String btnName = gameObject.name;
        switch (btnName)
        {
            case "Level_11_Btn":
                keyPair.world = "World2";
                keyPair.level = 1;
                // Traced: (2 − 1) × 7 + 1 = 8, so Level_11_Btn is the first ID after World1's
                // seven levels.
                keyPair.levelID = 8;
                target.SendMessage("StartLevel", keyPair, SendMessageOptions.DontRequireReceiver);
                break;
            case "Level_12_Btn":
                keyPair.world = "World2";
                keyPair.level = 2;
                keyPair.levelID = 9;
                target.SendMessage("StartLevel", keyPair, SendMessageOptions.DontRequireReceiver);
                break;
            case "Level_13_Btn":
                keyPair.world = "World2";
                keyPair.level = 3;
                keyPair.levelID = 10;
                target.SendMessage("StartLevel", keyPair, SendMessageOptions.DontRequireReceiver);
                break;
            case "Level_14_Btn":
                keyPair.world = "World2";
                keyPair.level = 4;
                keyPair.levelID = 11;
                target.SendMessage("StartLevel", keyPair, SendMessageOptions.DontRequireReceiver);
                break;
            case "Level_15_Btn":
                keyPair.world = "World2";
                keyPair.level = 5;
                keyPair.levelID = 12;
                target.SendMessage("StartLevel", keyPair, SendMessageOptions.DontRequireReceiver);
                break;
            case "Level_16_Btn":
                keyPair.world = "World2";
                keyPair.level = 6;
                keyPair.levelID = 13;
                target.SendMessage("StartLevel", keyPair, SendMessageOptions.DontRequireReceiver);
                break;
            case "Level_17_Btn":
                keyPair.world = "World2";
                keyPair.level = 7;
                keyPair.levelID = 14;
                target.SendMessage("StartLevel", keyPair, SendMessageOptions.DontRequireReceiver);
                break;
            // An unmatched name leaves keyPair as it was and sends nothing, so a click on a
            // misnamed button is silent.
            default:
                break;
        }
    }

    /// <summary>
    /// World3 uses tens digit 2, one less than the world number: Level_24_Btn is world 3, level 4,
    /// levelID 2 × 7 + 4 = 18.
    /// </summary>
    void ProcessWorld_3()
    {
        System.String btnName = gameObject.name;
        switch (btnName)
        {
            case "Level_21_Btn":
                keyPair.world = "World3";
                keyPair.level = 1;
                // Traced: 2 × 7 + 1 = 15, directly after World2's last levelID of 14.
                keyPair.levelID = 15;
                target.SendMessage("StartLevel", keyPair, SendMessageOptions.DontRequireReceiver);
                break;
            case "Level_22_Btn":
                keyPair.world = "World3";
                keyPair.level = 2;
                keyPair.levelID = 16;
                target.SendMessage("StartLevel", keyPair, SendMessageOptions.DontRequireReceiver);
                break;
            case "Level_23_Btn":
                keyPair.world = "World3";
                keyPair.level = 3;
                keyPair.levelID = 17;
                target.SendMessage("StartLevel", keyPair, SendMessageOptions.DontRequireReceiver);
                break;
            case "Level_24_Btn":
                keyPair.world = "World3";
                keyPair.level = 4;
                keyPair.levelID = 18;
                target.SendMessage("StartLevel", keyPair, SendMessageOptions.DontRequireReceiver);
                break;
            case "Level_25_Btn":
                keyPair.world = "World3";
                keyPair.level = 5;
                keyPair.levelID = 19;
                target.SendMessage("StartLevel", keyPair, SendMessageOptions.DontRequireReceiver);
                break;
            case "Level_26_Btn":
                keyPair.world = "World3";
                keyPair.level = 6;
                keyPair.levelID = 20;
                target.SendMessage("StartLevel", keyPair, SendMessageOptions.DontRequireReceiver);
                break;
            case "Level_27_Btn":
                keyPair.world = "World3";
                keyPair.level = 7;
                keyPair.levelID = 21;
                target.SendMessage("StartLevel", keyPair, SendMessageOptions.DontRequireReceiver);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// World4 answers to Level_31_Btn through Level_37_Btn and produces levelIDs 22 to 28.
    /// </summary>
    void ProcessWorld_4()
    {
        System.String btnName = gameObject.name;
        switch (btnName)
        {
            case "Level_31_Btn":
                keyPair.world = "World4";
                keyPair.level = 1;
                keyPair.levelID = 22;
                target.SendMessage("StartLevel", keyPair, SendMessageOptions.DontRequireReceiver);
                break;
            case "Level_32_Btn":
                keyPair.world = "World4";
                keyPair.level = 2;
                keyPair.levelID = 23;
                target.SendMessage("StartLevel", keyPair, SendMessageOptions.DontRequireReceiver);
                break;
            case "Level_33_Btn":
                keyPair.world = "World4";
                keyPair.level = 3;
                keyPair.levelID = 24;
                target.SendMessage("StartLevel", keyPair, SendMessageOptions.DontRequireReceiver);
                break;
            case "Level_34_Btn":
                keyPair.world = "World4";
                keyPair.level = 4;
                keyPair.levelID = 25;
                target.SendMessage("StartLevel", keyPair, SendMessageOptions.DontRequireReceiver);
                break;
            case "Level_35_Btn":
                keyPair.world = "World4";
                keyPair.level = 5;
                keyPair.levelID = 26;
                target.SendMessage("StartLevel", keyPair, SendMessageOptions.DontRequireReceiver);
                break;
            case "Level_36_Btn":
                keyPair.world = "World4";
                keyPair.level = 6;
                keyPair.levelID = 27;
                target.SendMessage("StartLevel", keyPair, SendMessageOptions.DontRequireReceiver);
                break;
            case "Level_37_Btn":
                keyPair.world = "World4";
                keyPair.level = 7;
                // Last World4 button: 3 × 7 + 7 = 28, one below World5's first levelID.
                keyPair.levelID = 28;
                target.SendMessage("StartLevel", keyPair, SendMessageOptions.DontRequireReceiver);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// World5 closes the range: Level_41_Btn to Level_47_Btn send levelIDs 29 to 35, the highest
    /// values this component produces.
    /// </summary>
    void ProcessWorld_5()
    {
        System.String btnName = gameObject.name;
        switch (btnName)
        {
            case "Level_41_Btn":
                keyPair.world = "World5";
                keyPair.level = 1;
                keyPair.levelID = 29;
                target.SendMessage("StartLevel", keyPair, SendMessageOptions.DontRequireReceiver);
                break;
            case "Level_42_Btn":
                keyPair.world = "World5";
                keyPair.level = 2;
                keyPair.levelID = 30;
                target.SendMessage("StartLevel", keyPair, SendMessageOptions.DontRequireReceiver);
                break;
            case "Level_43_Btn":
                keyPair.world = "World5";
                keyPair.level = 3;
                keyPair.levelID = 31;
                target.SendMessage("StartLevel", keyPair, SendMessageOptions.DontRequireReceiver);
                break;
            case "Level_44_Btn":
                keyPair.world = "World5";
                keyPair.level = 4;
                keyPair.levelID = 32;
                target.SendMessage("StartLevel", keyPair, SendMessageOptions.DontRequireReceiver);
                break;
            case "Level_45_Btn":
                keyPair.world = "World5";
                keyPair.level = 5;
                keyPair.levelID = 33;
                target.SendMessage("StartLevel", keyPair, SendMessageOptions.DontRequireReceiver);
                break;
            case "Level_46_Btn":
                keyPair.world = "World5";
                keyPair.level = 6;
                keyPair.levelID = 34;
                target.SendMessage("StartLevel", keyPair, SendMessageOptions.DontRequireReceiver);
                break;
            case "Level_47_Btn":
                keyPair.world = "World5";
                keyPair.level = 7;
                // Traced: 4 × 7 + 7 = 35, the final level of the last world.
                keyPair.levelID = 35;
                target.SendMessage("StartLevel", keyPair, SendMessageOptions.DontRequireReceiver);
                break;
            // As in the other handlers, a name that does not match leaves keyPair unchanged and no
            // message is sent.
            default:
                break;
        }
    }
}
