/*
 * Controller link that exchanges T input and output, and also offers AI flag, SetPassIn, reset,
 * crash, fall, chassis, deformable mesh and motorcycle alignment calls.
 */
using UnityEngine;

public interface ILinkToController<T>
{
    T GetOutput();
	void SetInput(T ciod);
	void SetAIController(bool AIC);
	MeshFilter[] GetDeformableMeshFilter();
	void SetPassIn(bool passIn);
	void Reset1(bool canContr, bool changingGear);
	void BigCrash();
	void ResetInput();
	bool GetFall();
	void SetFall(bool fall);
	GameObject GetChassis();
	void AlignMoto();
	bool IsCarRiding();
}
