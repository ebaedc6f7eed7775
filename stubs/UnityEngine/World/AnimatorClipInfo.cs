// Stand-in for UnityEngine.AnimatorStateInfo and UnityEngine.AnimatorClipInfo (Unity engine).
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        private readonly string _name;
        private readonly float _length;
        private readonly float _normalizedTime;
        private readonly bool _loop;
        private readonly float _speed;

        internal AnimatorStateInfo(string name, float length, float normalizedTime, bool loop, float speed)
        {
            _name = name;
            _length = length;
            _normalizedTime = normalizedTime;
            _loop = loop;
            _speed = speed;
        }

        public float length
        {
            get { return _length; }
        }

        public float normalizedTime
        {
            get { return _normalizedTime; }
        }

        public bool loop
        {
            get { return _loop; }
        }

        public float speed
        {
            get { return _speed; }
        }

        public int shortNameHash
        {
            get { return Animator.StringToHash(_name); }
        }

        public bool IsName(string name)
        {
            return name != null && name == _name;
        }
    }

    public struct AnimatorClipInfo
    {
        private readonly string _clipName;
        private readonly float _clipLength;
        private readonly float _weight;

        internal AnimatorClipInfo(string clipName, float clipLength, float weight)
        {
            _clipName = clipName;
            _clipLength = clipLength;
            _weight = weight;
        }

        public float weight
        {
            get { return _weight; }
        }

        internal string StandInClipName
        {
            get { return _clipName; }
        }

        internal float StandInClipLength
        {
            get { return _clipLength; }
        }
    }
}
