/*
 * Declares a one-line enum of fifteen names with None first, so the default value of the enum is
 * None.
 */
using UnityEngine;

public enum E_PoolObjectName { None, SoftBlockOnStabVFX , SparksVFX, BoostVFX, JumpVFX, DashVFX, SparksZiplineVFX , SoftBlockRelease, MarbleBall, FX_GhostTrail_Dash, FX_Spark , AnimatorPlayer_FX, FallingGrelots, FX_Sparks_Marble, Fx_DustSoft_PREFAB}
