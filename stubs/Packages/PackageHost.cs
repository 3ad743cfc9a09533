// Not package API: the host's side of the package stand-ins, used only by Player/ and tests/. It plays the
// parts that are content in the game (the dialogue database ending a conversation, the paths drawn in the
// scenes) and shows what has no API to read (pulses).
using System.Collections.Generic;
using Lean.Gui;
using PathCreation;
using PixelCrushers.DialogueSystem;
using UnityEngine;

public static class PackageHost
{
    /// <summary>The title of the conversation running now, or null.</summary>
    public static string Conversation => DialogueManager.conversation;

    public static Transform ConversationActor => DialogueManager.actor;

    public static Transform ConversationConversant => DialogueManager.conversant;

    /// <summary>The entry the running conversation started at (-1: its start).</summary>
    public static int ConversationEntry => DialogueManager.entryID;

    /// <summary>The titles of every conversation started since the last Engine.Reset, in order.</summary>
    public static IReadOnlyList<string> ConversationsStarted => DialogueManager.started;

    /// <summary>Ends the running conversation, as its last dialogue entry does.</summary>
    public static void EndConversation() => DialogueManager.StopConversation();

    /// <summary>How many times the pulse has run.</summary>
    public static int Pulses(LeanPulse pulse) => pulse.pulses;

    /// <summary>Gives a path creator the path drawn in its scene: straight through the points (world space).</summary>
    public static void SetPath(PathCreator creator, params Vector3[] points) => creator.vertexPath = new VertexPath(points);
}
