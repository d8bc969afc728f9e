/*
 * Lists the four directions a rotation can turn: up, down, left, right.
 */
namespace AlreRo.Transition
{
    public enum RotateDirection
    {
        Up,
        Down,
        Left,
        Right
    }

}
