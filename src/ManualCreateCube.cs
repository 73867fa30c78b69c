/*
 * On Start, writes a cube of side 2 centred at the origin to "AAA_MYBOX.obj" in the working
 * directory as Wavefront OBJ text. The file holds one group line, eight "v" corner lines and
 * twelve triangular "f" lines.
 */
using UnityEngine;
using System.IO;

public class ManualCreateCube : MonoBehaviour 
{
    float xa;
    void Start()
    {
        string text = "g MyBox \n";
        
        Vector3 A = new Vector3( 1, -1, -1);
        Vector3 B = new Vector3( 1, -1,  1);
        Vector3 C = new Vector3(-1, -1,  1);
        Vector3 D = new Vector3(-1, -1, -1);

        Vector3 A1 = new Vector3( 1, 1, -1);
        Vector3 B1 = new Vector3( 1, 1,  1);
        Vector3 C1 = new Vector3(-1, 1,  1);
        Vector3 D1 = new Vector3(-1, 1, -1);

        Vector3[] mh = new Vector3[] { A, B, C, D, A1, B1, C1, D1 };

        // OBJ indices start at 1, so 1 is A and 5 is A1. Each cube face is two triangles; for
        // example (1,2,3) and (1,4,3) together cover the bottom at y = -1.
        Vector3[] mhv = new Vector3[] { new Vector3(1, 2, 3), new Vector3(1, 4, 3), new Vector3(2, 6, 7), new Vector3(2, 3, 7), new Vector3(1, 5, 8), new Vector3(1, 4, 8), new Vector3(5, 6, 7), new Vector3(5, 8, 7), new Vector3(4, 8, 7), new Vector3(4, 3, 7), new Vector3(1, 5, 6), new Vector3(1, 2, 6) };

        for (int i = 0; i < 8; i++)
        {
            text += string.Format("v {0} {1} {2}\n",mh[i].x,mh[i].y,mh[i].z);
        }
        for (int i = 0; i < mhv.Length; i++)
        {
            // Each index fills the vertex slot only, e.g. 1, as the file has no texture or normal lines.
            text += string.Format("f {0} {1} {2}\n", mhv[i].x, mhv[i].y, mhv[i].z);
        }


        // The using block disposes the writer, which flushes the text and closes the file; an
        // existing file with that name is overwritten.
        using (StreamWriter outfile = new StreamWriter("AAA_MYBOX.obj"))
        {
            outfile.WriteLine(text);
        }
    }

    enum tett
    {
        A = 1,B,C,D,A1,B1,C1,D1
    }
}
