/*
 * Abstracts HTTP so that a factory builds a request from a verb and command. Send runs the request
 * as a Unity coroutine with an optional completion callback, and the response, headers or
 * exception are read afterwards.
 */
using System;
using UnityEngine;

public interface IWebRequestFactory
{
    IWebRequest Create(string verb, string command);
}

public interface IWebRequest
{
    Coroutine Send(Action<IWebRequest> OnDone = null);
    Exception exception { get; }
    bool isDone { get; }
    IWebResponse response { get; }
    IWebHeaders headers { get; }
}

public interface IWebResponse
{
    long status { get; }
    byte[] Bytes { get; }
    IWebHeaders headers { get; }
}

public interface IWebHeaders
{
    string Get(string header);
    void Add(string name, string value);
}
