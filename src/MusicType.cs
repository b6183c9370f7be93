/*
 * Assigns explicit numbers to music tracks: menu 1, tutorials 11 and 12, in-game 20 to 34, samples
 * 913 to 919; the digits in a name differ from its value, e.g. Ingame011 is 24.
 */
using UnityEngine;
public enum MusicType {
    Menu001 = 1,

	Tutorial100 = 11,
	Tutorial140 = 12,

	IngameBeat = 20,
    Ingame001 = 21,

    Ingame002 = 22,
    Ingame003 = 23,

    Ingame011 = 24,
    Ingame012 = 25,
    Ingame013 = 26,

    Ingame021 = 27,
    Ingame022 = 28,
    Ingame023 = 29,

    Ingame031 = 30,

    Ingame041 = 31,
    Ingame042 = 32,
    Ingame043 = 33,

    Ingame051 = 34,

	SampleBeat = 913,
	Sample00 = 914,
	Sample01 = 915,
	Sample02 = 916,
	Sample03 = 917,
	Sample04 = 918,
	Sample05 = 919,
}
