using UnityEngine;

public class Roots {

    public const float ZERO_EPS = 0.000001f;

    //--   Roots.Linear  -----------------------------------------------------------
    //
    //    Solves a linear equation.
    //    Returns 0 if the equation is degenerate.
    //---------------------------------------------------------------------------

    public static float Linear(float a, float b) {
        //  solution of a*x + b = 0
        if (Mathf.Abs(a) > ZERO_EPS)
            return -b / a;

        // A degenerate equation returns 0, which cannot be told apart from a real root at 0.
        return 0;
    }

    //--   Roots.Quadratic  --------------------------------------------------------
    //
    //    Solves a quadratic equation.
    //    Returns the number of real solutions found, which are stored in x.
    //    If a is (nearly) zero the equation is solved as a linear one.
    //---------------------------------------------------------------------------

    public static int Quadratic(float a, float b, float c, float[] x) {
        if (Mathf.Abs(a) > ZERO_EPS) {
            // ainv2 = 1/(2a), so the roots are (-b ± sqrt(det)) / (2a). With a=1, b=-3, c=2:
            // det=1, so the roots are 1 and 2.
            float ainv2 = 0.5f / a;
            float det = b * b - 4.0f * a * c;

            if (det > 0) {
                float sdet = Mathf.Sqrt(det);

                // x needs room for two values. x[0] <= x[1] only when a > 0.
                x[0] = -b - sdet;
                x[0] *= ainv2;
                x[1] = -b + sdet;
                x[1] *= ainv2;
                return 2;
            }

            if (det < 0)
                return 0;

            // A zero discriminant gives one repeated root.
            x[0] = -b * ainv2;
        }
        else {
            // This still reports 1 solution when b is also near zero.
            x[0] = Linear(b, c);
        }
        return 1;
    }
}
