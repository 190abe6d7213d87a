// One-colour lines of the CNC program thumbnail (CncProgramThumbnailShader.cs); a vertex with
// DISCARD set is not drawn.

cbuffer LineShaderConstants : register(b0)
{
	row_major float4x4 world;
	row_major float4x4 view;
	row_major float4x4 projection;
	float4 color;
};

struct VS_IN
{
	float2 pos : VERTEX;
	uint shouldDiscard : DISCARD;
};

struct PS_IN
{
	float4 pos : SV_POSITION;
	nointerpolation uint shouldDiscard : DISCARD;
};

PS_IN VShader(VS_IN input)
{
	PS_IN output;
	float4 pos = mul(float4(input.pos, 0, 1), world);
	pos = mul(pos, view);
	output.pos = mul(pos, projection);
	output.shouldDiscard = input.shouldDiscard;
	return output;
}

float4 PShader(PS_IN input) : SV_TARGET
{
	if (input.shouldDiscard != 0)
		discard;
	return color;
}
