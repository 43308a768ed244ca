/*
 * Maps each obstacle kind to the actions that clear it, and answers whether a given action clears
 * a given obstacle. CompareActionVsObstacle looks the obstacle up in the static table. For Dodge
 * it also reads the player's current running path, so an action toward the side the player already
 * occupies is rejected. Obstacles with no table entry never match any action.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActionTypes : MonoBehaviour
{
    /// <summary>
    /// Up is pinned to 0 and the rest count up in order, so inserting a member shifts the integer
    /// value of every later one. Tap, IgnoreAll and None appear in no obstacle list, so they never
    /// clear an obstacle; TutorialManager uses IgnoreAll and None as values for
    /// RobotInput.singleAvailibleAction.
    /// </summary>
    public enum ACTIONS
    {
        Up = 0,
        Down,
        Right,
        Left,
        Tap,
        IgnoreAll,
        UpRightJump,
        UpRightSide,
        UpLeftJump,
        UpLeftSide,
        DownLeftSlide,
        DownLeftSide,
        DownRightSlide,
        DownRightSide,
        None,
    }

    /// <summary>
    /// JumpMedium is pinned to 0. Only nine of these sixteen members have entries in
    /// obstacleActions. The other seven (JumpDownLow, JumpDownHigh, FreeFall, FlyDown, FlyStraight,
    /// Land, EnemySpawn) make CompareActionVsObstacle return false for every action.
    /// </summary>
    public enum OBSTACLES
    {
        JumpMedium = 0,
        JumpHigh,
        JumpWithHands,
        SlideUnder,
        Dodge,
        ChangeDirectionRight,
        ChangeDirectionLeft,
        ChangeDirectionBoth,
        JumpDownLow,
        JumpDownHigh,
        JumpChangeZone,
        FreeFall,
        FlyDown,
        FlyStraight,
        Land,
        EnemySpawn,
    }

    /// <summary>
    /// Each jump obstacle accepts Up plus the four up-diagonals, and SlideUnder accepts Down plus
    /// the four down-diagonals. A one-sided direction change accepts its straight side plus that
    /// side's four diagonals. Dodge and ChangeDirectionBoth share the same ten sideways and
    /// diagonal actions. The lists are static and mutable, so editing one at runtime affects every
    /// later check.
    /// </summary>
    private static Dictionary<OBSTACLES, List<ACTIONS>> obstacleActions = new Dictionary<OBSTACLES, List<ACTIONS>>{ 
        { OBSTACLES.JumpMedium ,new List<ACTIONS>()
            {
                ACTIONS.Up,
                ACTIONS.UpRightJump,
                ACTIONS.UpRightSide,
                ACTIONS.UpLeftJump,
                ACTIONS.UpLeftSide,
            }
        },
        { OBSTACLES.JumpHigh ,new List<ACTIONS>()
            {
                ACTIONS.Up,
                ACTIONS.UpRightJump,
                ACTIONS.UpRightSide,
                ACTIONS.UpLeftJump,
                ACTIONS.UpLeftSide,
            }
        },
        { OBSTACLES.JumpWithHands ,new List<ACTIONS>()
            {
                ACTIONS.Up,
                ACTIONS.UpRightJump,
                ACTIONS.UpRightSide,
                ACTIONS.UpLeftJump,
                ACTIONS.UpLeftSide,
            }
        },
        { OBSTACLES.JumpChangeZone ,new List<ACTIONS>()
            {
                ACTIONS.Up,
                ACTIONS.UpRightJump,
                ACTIONS.UpRightSide,
                ACTIONS.UpLeftJump,
                ACTIONS.UpLeftSide,
            }
        },
        { OBSTACLES.SlideUnder ,new List<ACTIONS>()
            {
                ACTIONS.Down,
                ACTIONS.DownLeftSlide,
                ACTIONS.DownLeftSide,
                ACTIONS.DownRightSlide,
                ACTIONS.DownRightSide,
            }
        },
        { OBSTACLES.ChangeDirectionLeft ,new List<ACTIONS>()
            {
                ACTIONS.Left,
                ACTIONS.DownLeftSlide,
                ACTIONS.DownLeftSide,
                ACTIONS.UpLeftJump,
                ACTIONS.UpLeftSide,
            }
        },
        { OBSTACLES.ChangeDirectionRight ,new List<ACTIONS>()
            {
                ACTIONS.Right,
                ACTIONS.DownRightSide,
                ACTIONS.DownRightSlide,
                ACTIONS.UpRightJump,
                ACTIONS.UpRightSide,
            }
        },
        { OBSTACLES.Dodge ,new List<ACTIONS>()
            {
                ACTIONS.Left,
                ACTIONS.Right,
                ACTIONS.DownRightSlide,
                ACTIONS.DownRightSide,
                ACTIONS.DownLeftSide,
                ACTIONS.DownLeftSlide,
                ACTIONS.UpRightJump,
                ACTIONS.UpRightSide,
                ACTIONS.UpLeftJump,
                ACTIONS.UpLeftSide,
            }
        },
        { OBSTACLES.ChangeDirectionBoth ,new List<ACTIONS>()
            {
                ACTIONS.Left,
                ACTIONS.Right,
                ACTIONS.DownRightSlide,
                ACTIONS.DownRightSide,
                ACTIONS.DownLeftSide,
                ACTIONS.DownLeftSlide,
                ACTIONS.UpRightJump,
                ACTIONS.UpRightSide,
                ACTIONS.UpLeftJump,
                ACTIONS.UpLeftSide,
            }
        },
    };

    /// <summary>
    /// For example, with the player on the Right path, UpRightJump against Dodge returns false
    /// through IsRight. The same action against ChangeDirectionBoth skips the path check and
    /// returns true. On the Center path, Dodge falls through to plain list membership.
    /// </summary>
    public static bool CompareActionVsObstacle(ActionTypes.ACTIONS _action, ActionTypes.OBSTACLES _obstacle)
    {
        if (obstacleActions.ContainsKey(_obstacle))
        {
            if(_obstacle == OBSTACLES.Dodge)
            {
                // This needs a GameObject tagged Player that carries a RunBotController. The
                // lookup is repeated on every Dodge check.
                RunBotController runbot = GameObject.FindWithTag("Player").GetComponent<RunBotController>();
                if(runbot.GetCurrentPath() == GameMode.RUNNING_PATHS.Right)
                {
                    if(IsRight(_action))
                    {
                        return false;
                    }
                }else if(runbot.GetCurrentPath() == GameMode.RUNNING_PATHS.Left)
                {
                    if(IsLeft(_action))
                    {
                        return false;
                    }
                }
            }
            // Non-Dodge obstacles, and Dodge cases that pass the path filter, reduce to this
            // membership test.
            return obstacleActions[_obstacle].Contains(_action);
        }
        return false;
    }
    /// <summary>
    /// These five actions are exactly the ChangeDirectionRight list, just as IsLeft matches the
    /// ChangeDirectionLeft list.
    /// </summary>
    static bool IsRight(ACTIONS _action)
    {
        return _action == ActionTypes.ACTIONS.DownRightSide || _action == ActionTypes.ACTIONS.DownRightSlide 
            || _action == ActionTypes.ACTIONS.Right || _action == ActionTypes.ACTIONS.UpRightJump
            || _action == ActionTypes.ACTIONS.UpRightSide;
    }

    static bool IsLeft(ACTIONS _action)
    {
        return _action == ActionTypes.ACTIONS.DownLeftSide || _action == ActionTypes.ACTIONS.DownLeftSlide
            || _action == ActionTypes.ACTIONS.Left || _action == ActionTypes.ACTIONS.UpLeftJump
            || _action == ActionTypes.ACTIONS.UpLeftSide;
    }
}
