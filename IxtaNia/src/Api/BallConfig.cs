/*
 * Per-ball settings, which carry only the ball model type.
 */
using System;

namespace IxtaNia.Api
{
    public class BallConfig
    {
        public BallType Type { get; set; }
    }
}
