/*
 * Public static fields give global access to shared game objects; each stays null until assigned.
 */
using UnityEngine;

public class GameComponents {

    public static Pool StarsParticle;
    public static StarsRain starsRain;
    public static Cthulhu cthulhu;
    public static Trophies trophies;
    public static Effects effects;
    public static LootManager lootManager;
}
