/// <summary>
/// The native handler-mappings class: the gcroot blocks that Module1's functions read, for the
/// factory, the location, the engine's install directory and its second value (ColdFusion's
/// wildcard directory or PHP FastCGI's arguments). ConstructIis7Handlers fills them and
/// DestroyIis7Handlers frees them.
/// </summary>
internal struct IIS7Handlers
{
    internal FactoryHandle factory;
    internal StringHandle location;
    internal StringHandle installDir;
    internal StringHandle second;
}

/// <summary>
/// The native HTTP errors class: the factory and the location, filled by ConstructIis7HttpErrors
/// and freed by DestroyIis7HttpErrors.
/// </summary>
internal struct IIS7HttpErrors
{
    internal FactoryHandle factory;
    internal StringHandle location;
}

internal struct IIS75HttpErrors
{
    internal IIS7HttpErrors iis7;
}

internal struct IHandlers
{
    internal enum HandlerType
    {
        IHandlers_HandlerType_HT_COLDFUSION8,
        IHandlers_HandlerType_HT_COLDFUSION9,
        IHandlers_HandlerType_HT_PHP5_FASTCGI,
        IHandlers_HandlerType_HT_PHP5_MODULE,
    }
}

internal struct IApplicationPool
{
    internal enum ProcessModelIdleTimeoutAction
    {
    }
}
