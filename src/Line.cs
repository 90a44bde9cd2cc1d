/*
 * A 2D segment between from and to, with derived geometry and intersection tests. Delta, unit
 * normal, tangent, midpoint, angle and length are recomputed from the endpoints on each read, and
 * bounds orders the endpoints into a Rect. The ratio methods give the parameter along one segment
 * where its line meets another's. Intersect and the rect tests accept a crossing only when both
 * parameters fall within the accepted span. The static overloads do the same with raw coordinates.
 */
using System;
using UnityEngine;

[Serializable()]
public class Line
{
	public Vector2 from;
	public Vector2 to;
	
	/// <summary>
	/// Scratch values reused by the getters. Vector2 and Rect are structs, so each getter returns a
	/// copy, and callers cannot change these fields through the result.
	/// </summary>
	Vector2 _delta = new Vector2();
	Vector2 _normal = new Vector2();
	Vector2 _tangent = new Vector2();
	Vector2 _center = new Vector2();
	Rect _bounds = new Rect();
	
	public Line()
	{
		from = new Vector2();
		to = new Vector2();
	}
	
	public Line(Vector2 oFrom, Vector2 oTo)
	{
		from = oFrom;
		to = oTo;
	}

	public Vector2 delta
	{
		get
		{
			_delta.x = to.x - from.x;
			_delta.y = to.y - from.y;
			
			return _delta;
		}
	}
	
	public Vector2 normal
	{
		get
		{
			// Rotates delta (dx, dy) to (dy, -dx): from (0,0) to (2,0) gives (0,-2), normalized to
			// (0,-1).
			_normal.x = to.y - from.y;
			_normal.y = (to.x - from.x) * -1;
			_normal.Normalize();
			
			return _normal;
		}
	}
	
	public Vector2 tangent
	{
		get
		{
			_tangent = delta;
			_tangent.Normalize();
			
			return _tangent;
		}
	}
	
	public Vector2 center
	{
		get
		{
			_center.x = from.x + ((to.x - from.x) * 0.5f)	;
			_center.y = from.y + ((to.y - from.y) * 0.5f)	;
			
			return _center;
		}
	}
	
	public float angle
	{
		get
		{
			// Radians from -π to π, measured from the positive x axis toward positive y.
			return Mathf.Atan2(to.y - from.y, to.x - from.x);
		}
	}
	
	public float length
	{
		get
		{
			return Mathf.Sqrt( Mathf.Pow(to.x - from.x, 2) + Mathf.Pow(to.y - from.y, 2)	);
		}
	}

    public Rect bounds()
    {
        // Min and max are chosen per axis, so a line from (3,1) to (1,4) gives xMin 1, xMax 3,
        // yMin 1 and yMax 4.
        _bounds.xMin = from.x <= to.x ? from.x : to.x;
        _bounds.xMax = from.x <= to.x ? to.x : from.x;
        _bounds.yMin = from.y <= to.y ? from.y : to.y;
        _bounds.yMax = from.y <= to.y ? to.y : from.y;

        return _bounds;
    }
	
	public Line Clone()
	{
		return new Line(from, to);
	}
	
	/// <summary>
	/// Both ratio methods solve from + s·(to − from) = A + t·(B − A) for the input segment A to B.
	/// This one returns t, and RatioOnThis returns s, over the same denominator built from the two
	/// direction vectors.
	/// </summary>
	public float RatioOnInput(float xFromX, float xFromY, float xToX, float xToY)
	{
		return  ((to.x-from.x)*(xFromY-from.y)-(to.y-from.y)*(xFromX-from.x))/((to.y-from.y)*(xToX-xFromX)-(to.x-from.x)*(xToY-xFromY));		
	}
	
	public float RatioOnThis(float xFromX, float xFromY, float xToX, float xToY)
	{
		return  ((xToX-xFromX)*(xFromY-from.y) - (xToY-xFromY)*(xFromX-from.x))/((to.y-from.y)*(xToX-xFromX)-(to.x-from.x)*(xToY-xFromY));		
	}
	
	public bool Intersect(Vector2 oFrom, Vector2 oTo, ref Vector2 pOut)
	{
		bool yes = false;
		
		// Example: this line (0,0) to (2,0) and input (1,-1) to (1,1) give onInput 0.5 and onThis
		// 0.5, so pOut becomes (1,0). pOut is left untouched when either ratio falls outside 0 to
		// 1.
		float onInput	= RatioOnInput	(oFrom.x, oFrom.y, oTo.x, oTo.y);
		float onThis	= RatioOnThis	(oFrom.x, oFrom.y, oTo.x, oTo.y);
		
		if(onInput >= 0 && onInput <= 1 && onThis >= 0 && onThis <= 1)
		{
			yes = true;
			
			pOut.x = oFrom.x + (onInput * (oTo.x - oFrom.x));
			pOut.y = oFrom.y + (onInput * (oTo.y - oFrom.y));
		}
		
		return yes;
	}
	
	/// <summary>
	/// Treats xTop as the smaller y and widens every side by xError. Hits count endpoints inside
	/// the rect plus edges crossed, and two or more passes. A segment fully inside scores 2 from
	/// its endpoints, one crossing straight through scores 2 from edges, and one entirely outside
	/// scores 0.
	/// </summary>
	public bool InRect(float xLeft, float xTop, float xRight, float xBottom, float xError = 0)
	{
		xLeft 	-= xError;	xRight 	+= xError;	xTop 	-= xError;	xBottom += xError;

		float onLeft 		= RatioOnThis(xLeft, xTop, xLeft, xBottom);
		float onRight 		= RatioOnThis(xRight, xTop, xRight, xBottom);
		float onTop 		= RatioOnThis(xLeft, xTop, xRight, xTop);
		float onBottom 		= RatioOnThis(xLeft, xBottom, xRight, xBottom);
		
		float onInLeft 		= RatioOnInput(xLeft, xTop, xLeft, xBottom);
		float onInRight 	= RatioOnInput(xRight, xTop, xRight, xBottom);
		float onInTop 		= RatioOnInput(xLeft, xTop, xRight, xTop);
		float onInBottom 	= RatioOnInput(xLeft, xBottom, xRight, xBottom);

		float hits	= 0;
		
		hits += (from.x >= xLeft && from.x <= xRight && from.y >= xTop && from.y <= xBottom ? 1 : 0);
		hits += (to.x >= xLeft && to.x <= xRight && to.y >= xTop && to.y <= xBottom ? 1 : 0);
		
		hits += (onInLeft 	>= 0 && onInLeft 	<= 1 && onLeft 		>= 0 && onLeft 		<= 1 ? 1 : 0);
		hits += (onInRight 	>= 0 && onInRight 	<= 1 && onRight 	>= 0 && onRight 	<= 1 ? 1 : 0);
		hits += (onInTop 	>= 0 && onInTop 	<= 1 && onTop 		>= 0 && onTop 		<= 1 ? 1 : 0);
		hits += (onInBottom 	>= 0 && onInBottom 	<= 1 && onBottom 	>= 0 && onBottom 	<= 1 ? 1 : 0);
		
		return hits >= 2;
	}
	
	public override string ToString ()
	{
		return string.Format ("[Line: from={0}, to={1}, length={2}]", from, to, length);
	}
	
	/// <summary>
	/// Static form of RatioOnThis: the parameter along line a where it meets the line through b.
	/// </summary>
	public static float RatioOnLine(float a_FromX, float a_FromY, float a_ToX, float a_ToY, float b_FromX, float b_FromY, float b_ToX, float b_ToY)
	{
		return  ((b_ToX-b_FromX)*(b_FromY-a_FromY) - (b_ToY-b_FromY)*(b_FromX-a_FromX))/((a_ToY-a_FromY)*(b_ToX-b_FromX)-(a_ToX-a_FromX)*(b_ToY-b_FromY));	
	}
	
	/// <summary>
	/// Unlike InRect, xError widens only the endpoint tests here; the edge crossings use the
	/// unwidened rect.
	/// </summary>
	public static bool LineInRect(float xFromX, float xFromY, float xToX, float xToY, float xLeft, float xTop, float xRight, float xBottom, float xError = 0)
	{
		float hits		= 0;
		
		float onLeft 		= RatioOnLine(xLeft, xTop, xLeft, xBottom, xFromX, xFromY, xToX, xToY);
		float onRight 		= RatioOnLine(xRight, xTop, xRight, xBottom, xFromX, xFromY, xToX, xToY);
		float onTop 		= RatioOnLine(xLeft, xTop, xRight, xTop, xFromX, xFromY, xToX, xToY);
		float onBottom 		= RatioOnLine(xLeft, xBottom, xRight, xBottom, xFromX, xFromY, xToX, xToY);
		
		float onInLeft 		= RatioOnLine(xFromX, xFromY, xToX, xToY, xLeft, xTop, xLeft, xBottom);
		float onInRight 	= RatioOnLine(xFromX, xFromY, xToX, xToY, xRight, xTop, xRight, xBottom);
		float onInTop 		= RatioOnLine(xFromX, xFromY, xToX, xToY, xLeft, xTop, xRight, xTop);
		float onInBottom 	= RatioOnLine(xFromX, xFromY, xToX, xToY, xLeft, xBottom, xRight, xBottom);
		
		hits += xFromX >= xLeft - xError && xFromX <= xRight + xError && xFromY >= xTop - xError && xFromY <= xBottom + xError ? 1 : 0;
		hits += xToX >= xLeft - xError && xToX <= xRight + xError && xToY >= xTop - xError && xToY <= xBottom + xError ? 1 : 0;
		
		hits += (onInLeft 	>= 0 && onInLeft 	<= 1 && onLeft 		>= 0 && onLeft 		<= 1 ? 1 : 0);
		hits += (onInRight 	>= 0 && onInRight 	<= 1 && onRight 	>= 0 && onRight 	<= 1 ? 1 : 0);
		hits += (onInTop 	>= 0 && onInTop 	<= 1 && onTop 		>= 0 && onTop 		<= 1 ? 1 : 0);
		hits += (onInBottom 	>= 0 && onInBottom 	<= 1 && onBottom 	>= 0 && onBottom 	<= 1 ? 1 : 0);

		return hits >= 2;
	}
	
	/// <summary>
	/// Same solve as the instance Intersect, but both ratios must pass pIntersectRatioRange.In, so
	/// the caller chooses the accepted span. pOut is then placed along line A by its ratio.
	/// </summary>
	public static bool Intersect(float xFromAX, float xFromAY, float xToAX, float xToAY, float xFromBX, float xFromBY, float xToBX, float xToBY, Range pIntersectRatioRange, ref Vector2 pOut)
	{
		bool yes = false;
		
		float onLineA = RatioOnLine(xFromAX, xFromAY, xToAX, xToAY, xFromBX, xFromBY, xToBX, xToBY);
		float onLineB = RatioOnLine(xFromBX, xFromBY, xToBX, xToBY, xFromAX, xFromAY, xToAX, xToAY);
		
		if(pIntersectRatioRange.In(onLineA) && pIntersectRatioRange.In(onLineB))
		{
			yes = true;
			
			pOut.x = xFromAX + (onLineA * (xToAX - xFromAX));
			pOut.y = xFromAY + (onLineA * (xToAY - xFromAY));
		}
		
		return yes;
	}
}
