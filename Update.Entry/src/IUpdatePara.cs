/*
 * Declares settable update parameters: a version, server, port and tag.
 */
using System;

namespace Update.Entry {
    public interface IUpdatePara {
        Version Version { get; set; }
        string Server { get; set; }
        int Port { get; set; }

        string Tag { get; set; }
    }
}
