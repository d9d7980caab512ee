// Stand-in for the Firebase Unity SDK (Firebase.Analytics): an analytics event parameter holding its name and value.

namespace Firebase.Analytics
{
    public class Parameter
    {
        private readonly string _name;
        private readonly string _value;

        /// <summary>
        /// This stub only takes string values, while Firebase also takes long and double.
        /// </summary>
        public Parameter(string parameterName, string parameterValue)
        {
            _name = parameterName;
            _value = parameterValue;
        }
    }
}
