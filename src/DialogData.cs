/*
 * Bundles dialog text records with audio records; the constructor stores both array references as
 * given.
 */
using UnityEngine;

public struct DialogData
{
    public DialogViewer.RecordDialog[] text;
    public RecordDialogAudio[] audio;

    public DialogData(DialogViewer.RecordDialog[] te, RecordDialogAudio[] au)
    {
        text = te;
        audio = au;
    }
}
