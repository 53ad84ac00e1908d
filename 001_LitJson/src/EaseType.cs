/// <summary>
/// Names easing styles: in, out, in-out and out-in variants for each family from quad to elastic,
/// plus linear, spring and punch; values count up from zero in declared order.
/// </summary>
public enum EaseType {
	easeInQuad,
	easeOutQuad,
	easeInOutQuad,
	easeOutInQuad,

	easeInCubic,
	easeOutCubic,
	easeInOutCubic,
	easeOutInCubic,

	easeInQuart,
	easeOutQuart,
	easeInOutQuart,
	easeOutInQuart,

	easeInQuint,
	easeOutQuint,
	easeInOutQuint,
	easeOutInQuint,

	easeInSine,
	easeOutSine,
	easeInOutSine,
	easeOutInSine,

	easeInExpo,
	easeOutExpo,
	easeInOutExpo,
	easeOutInExpo,

	easeInCirc,
	easeOutCirc,
	easeInOutCirc,
	easeOutInCirc,

	linear,

	spring,

	easeInBounce,
	easeOutBounce,
	easeInOutBounce,
	easeOutInBounce,

	easeInBack,
	easeOutBack,
	easeInOutBack,
	easeOutInBack,

	easeInElastic,
	easeOutElastic,
	easeInOutElastic,
	easeOutInElastic,

	punch
};
