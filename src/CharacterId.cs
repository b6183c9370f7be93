/*
 * Numbers the characters from Blob as 0 to Hero as 39 by declaration order, and each trailing
 * comment records the value the compiler assigns.
 */
using UnityEngine;

public enum CharacterId
{
    /// <summary>
    /// No member has an explicit value, so a name inserted anywhere but the end shifts every later
    /// value and makes the trailing comments wrong.
    /// </summary>
    Blob,           //0
    Amigo,          //1
    Beat,           //2
    Cap,            //3
    Cool,           //4
    
    Cyclops,        //5
    Dana,           //6
    DarkBoy,        //7
    Devil,          //8
    Elvis,          //9
    
    Global,         //10
    Kitt,           //11
    Magic,          //12
    Marilyn,        //13
    Minion,         //14
    
    Nachos,         //15
    Octogon,        //16
    Octopus,        //17
    Peach,          //18
    Saturn,         //19
    
    Smurf,          //20
    Sponge,         //21
    Star,           //22
    T1000,          //23
    Zoe,            //24
    
    Droid,          //25
    Thunderbolt,    //26
    Sweet,          //27
    Cat,            //28
    LittleGirl,     //29
  	Panda,          //30
  	Owl,            //31
 	  Ett,            //32
 	  Fox,            //33
    Rob0,           //34
    Copter,			//35
    Frog,			//36
    Blobcar,		//37
    Rgb,			//38
  	Hero,			//39
}
