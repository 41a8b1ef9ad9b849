/*
 * Angle helpers in degrees for the horizontal plane. They wrap angles into [0, 360), test an angle
 * against an arc, compare both turning directions, and derive an angle from the x and z
 * coordinates of two points. DiffAngle and ClosestSens build the same pair of wrapped gaps.
 */
using UnityEngine;

public enum RotationSens
{
    HORAIRE, TRIGO
}

#region Manager
public class MathManager
{
    public static float NormalizeAngle(float _angle)
    {
        // C# % keeps the dividend's sign, so -30 stays -30 and becomes 330 below; 725 becomes 5.
        _angle = _angle % 360f;
        if (_angle < 0f)
        {
            _angle += 360f;
        }
        return _angle;
    }

    public static bool IsAngleInside(float _startAngle, float _endAngle, float _angle, RotationSens _sens = RotationSens.HORAIRE)
    {
        if(_sens == RotationSens.TRIGO)
        {
            float tempAngle = _startAngle;
            _startAngle = _endAngle;
            _endAngle = tempAngle;
        }
        _angle = NormalizeAngle(_angle);
        // Only _angle is wrapped, so the bounds must already lie in [0, 360]. A start above the
        // end means the arc crosses 0: 300 to 60 contains 10 but not 100. TRIGO swaps the bounds
        // first.
        if (_startAngle > _endAngle)
        {
            if (_angle >= _startAngle && _angle <= 360f)
            {
                return true;
            }
            if (_angle >= 0f && _angle <= _endAngle)
            {
                return true;
            }
            return false;
        }
        else if (_angle >= _startAngle && _angle <= _endAngle)
        {
            return true;
        }
        return false;
    }

    public static float ClosestSens(float _currentAngle, float _angleToReach)
    {
        float tempSens = 0f;
        _currentAngle = NormalizeAngle(_currentAngle);
        _angleToReach = NormalizeAngle(_angleToReach);
        // diff1 is the gap going up and diff2 the gap going down. For 350 to 10 they are 20 and
        // 340, which gives +1. Ties, including equal angles, give -1.
        float diff1 = _angleToReach - _currentAngle;
        if(diff1 < 0f)
        {
            diff1 = 360f + diff1;
        }
        float diff2 = _currentAngle - _angleToReach;
        if (diff2 < 0f)
        {
            diff2 = 360f + diff2;
        }
        if(diff1 < diff2)
        {
            tempSens = 1f;
        }
        else
        {
            tempSens = -1f;
        }
        return tempSens;
    }

    public static float DiffAngle(float _currentAngle, float _angleToReach)
    {
        _currentAngle = NormalizeAngle(_currentAngle);
        _angleToReach = NormalizeAngle(_angleToReach);
        float diff1 = _angleToReach - _currentAngle;
        if (diff1 < 0f)
        {
            diff1 = 360f + diff1;
        }
        float diff2 = _currentAngle - _angleToReach;
        if (diff2 < 0f)
        {
            diff2 = 360f + diff2;
        }
        // This is the shorter gap, so the result lies in [0, 180]; 350 and 10 give 20.
        return Mathf.Min(diff1, diff2);
    }

    public static float AngleBetweenPoints(Vector3 _pos1, Vector3 _pos2)
    {
        Vector3 dPos = _pos2 - _pos1;
        float angle = 0f;
        if(dPos[0] != 0f)
        {
            // 57.29578 converts radians to degrees. Negative x adds 180, so dx -1, dz 1 gives 135.
            // Positive x can return a negative angle.
            angle = 57.29578f * (Mathf.Atan(dPos[2] / dPos[0]));
            if (dPos[0] < 0f)
            {
                angle += 180f;
            }
        }
        else
        {
            // Covers zero x; identical points fall through to 270.
            if(dPos[2] > 0f)
            {
                angle = 90f;
            }
            else
            {
                angle = 270f;
            }
        }
        return angle;
    }
}
#endregion Manager
