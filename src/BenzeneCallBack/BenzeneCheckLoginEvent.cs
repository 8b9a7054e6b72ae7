/*
 * Login-event check callback: it returns early on failure and does nothing with a successful
 * reply.
 */
using UnityEngine;

namespace BenzeneCallBack
{
    public class BenzeneCheckLoginEvent : Benzene.IBenzeneCallback
    {
        public void OnCallback(BenzeneResult result, string data)
        {
            if(!result.IsSuccess())
            {
              return;
            }

        }
    }

}
