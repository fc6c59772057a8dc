// Stand-in for UnityEngine.Networking.UnityWebRequest: there is no network here; sending completes at once and nothing is sent.
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    public class UnityWebRequest
    {
        public static UnityWebRequest Post(string uri, List<IMultipartFormSection> multipartFormSections) => new UnityWebRequest();

        public AsyncOperation SendWebRequest() => new AsyncOperation(true);
    }
}
