/*
 * Kinds of activity data; RoadCutting is the only value.
 */
namespace EvneTec.Models
{
    public enum ActivityDataTypes
    {
        RoadCutting
    }
}
