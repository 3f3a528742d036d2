/*
 * Contract for building an API URL from a method name and values, running a GET as a coroutine
 * that fills a Data<string>, and parsing XML.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

namespace ApiCore
{
    public interface IRequester
    {
        System.Collections.IEnumerator Get(string url, Data<string> resp);
        bool IsReadyToRequest { get; }
        string GetApiUrl(string metodName, Dictionary<string, string> values);
        MonoBehaviour Mono { get; }
        XmlDocument GetXmlDocument(string str);
    }
}
