using UnityEngine;
using System.Collections.Generic;
using System;

public struct UniWebViewMessage {

    /// <summary>
    /// Gets or sets the original message in string format.
    /// </summary>
    /// <value>The messed, not parsed, raw message string.</value>
    public string rawMessage { get; private set; }
    /// <summary>
    /// The scheme of the current message.
    /// </summary>
    public string scheme { get; private set; }
    /// <summary>
    /// The path of the message. This is like the "path" in url.
    /// </summary>
    public string path { get; private set; }
    /// <summary>
    /// The arguments along with this message.
    /// </summary>
    public Dictionary<string, string> args { get; private set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="UniWebViewMessage"/> struct. This happens when a message sent to Unity.
    /// </summary>
    /// <param name="rawMessage">The original raw message in a string format.</param>
    public UniWebViewMessage(string rawMessage) {
        this.rawMessage = rawMessage;
        string[] strs = rawMessage.Split(new string[] { "://" }, StringSplitOptions.None);
        if (strs.Length >= 2) {
            scheme = strs[0];
            string mainBody = string.Empty;
            // Can not ensure there is no "://" in message body, so write this to force combine the rest.
            for (int i = 1; i < strs.Length; i++) {
                mainBody += (i > 1 ? "://" : string.Empty) + strs[i];
            }
            string[] paths = mainBody.Split('?');
            // Start parsing.
            path = paths[0].TrimEnd('/');
            args = new Dictionary<string, string>();
            if (paths.Length > 1) {
                string[] param = paths[1].Split('&');
                foreach(string kv in param) {
                    string[] tmp = kv.Split('=');
                    // Pairs without "=" are skipped. A repeated key keeps its last value. Only the
                    // text between the first and second "=" is kept.
                    if (tmp.Length > 1) {
                        args[tmp[0]] = WWW.UnEscapeURL(tmp[1]);
                    }
                }
            }
        } else {
            // Without "://", scheme, path and args are left null.
            Debug.LogError("Bad url scheme. Can not be parsed to UniWebViewMessage: " + rawMessage);
        }
    }
}
