/*
 * Deserializes the JSON body of a GC_DEV_CHEAT_RES reply into its packet type and changes no game
 * state.
 */
using UnityEngine;
using JsonFx.Json;

public class cGC_DEV_CHEAT_RES_HANDLER : RecvPacketHandler
{
    public cGC_DEV_CHEAT_RES_HANDLER() { }

    public override ePacketOpcode GetOpcode() { return ePacketOpcode.GC_DEV_CHEAT_RES; }

    public override void RecvPacket(string packetData)
    {
        cGC_DEV_CHEAT_RES packet = JsonReader.Deserialize<cGC_DEV_CHEAT_RES>(packetData);
    }
}
