// Stand-in for UnityEngine.KeyCode (Unity engine): the keys the game and the host press.
namespace UnityEngine
{
    public enum KeyCode
    {
        Escape = 27,
        B = 98,
        C = 99,
        E = 101,
        G = 103,
        H = 104,
        L = 108,
        O = 111,
        P = 112,
        R = 114,
        T = 116,
        V = 118,
        W = 119,
        Y = 121
    }
}
