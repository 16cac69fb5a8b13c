/*
 * Holds a handler's settings as plain strings and compares them with HandlerElement entries from
 * Microsoft.Web.Administration. This lets a list of pending HandlerInfo items be searched for an
 * equivalent existing handler.
 */
using System;
using System.Collections.Generic;
using Microsoft.Web.Administration;

class HandlerInfo
{
    public string Name;
    public string Path;
    public string Modules;
    public string Verb;
    public string ScriptProcessor;
    public string ResourceType;

    public HandlerInfo(string name, string path, string modules, string verb, string scriptProcessor, string resourceType)
    {
        this.Name = name;
        this.Path = path;
        this.Modules = modules;
        this.Verb = verb;
        this.ScriptProcessor = scriptProcessor;
        this.ResourceType = resourceType;
    }

    public bool isEqualTo(HandlerElement handler)
    {
        // Path and Modules must match exactly and case-sensitively. When the handler has a
        // non-empty Type, ScriptProcessor is not compared at all; otherwise it is compared without
        // regard to case, so "C:\A.dll" matches "c:\a.dll".
        return (Path == handler.Path) && (Modules == handler.Modules) && (!String.IsNullOrEmpty(handler.Type) || (String.Compare(ScriptProcessor, handler.ScriptProcessor, true) == 0));
    }

    // Check if the HandlerElement is already in the process of being added to the HandlerInfo List
    public static bool isHandlerEqualToHandlerInfoListItem(HandlerElement handler, List<HandlerInfo> handlerInfoList)
    {
        // The scan stops at the first match, and an empty list gives false.
        foreach (HandlerInfo itrHandlerInfo in handlerInfoList)
        {
            if (itrHandlerInfo.isEqualTo(handler))
            {
                return true;
            }
        }
        return false;
    }
};
