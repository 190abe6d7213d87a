// Lines of the CNC display (CncProgramShader.cs). Each vertex carries a palette index and the
// index of its command; a line part whose index is below Position is done and is drawn in the
// colour that follows its own in the palette (QuickMove -> QuickMove2, Cut -> Cut2).

cbuffer LineShaderConstants : register(b0)
{
	row_major float4x4 World;
	row_major float4x4 View;
	row_major float4x4 Projection;
	float Z;
	float Position;
	float2 Padding;
};

cbuffer ColorPalette : register(b1)
{
	float4 color[7];
};

struct VS_IN
{
	float3 pos : VERTEX;
	uint color : COLORINDEX;
	float id : ID;
};

struct PS_IN
{
	float4 pos : SV_POSITION;
	nointerpolation uint color : COLORINDEX;
	float id : ID;
};

PS_IN VShader(VS_IN input)
{
	PS_IN output;
	float4 pos = mul(float4(input.pos, 1), World);
	pos = mul(pos, View);
	pos = mul(pos, Projection);
	// Every line is drawn at depth Z, so none is clipped by the near or far plane.
	pos.z = Z * pos.w;
	output.pos = pos;
	output.color = input.color;
	output.id = input.id;
	return output;
}

float4 PShader(PS_IN input) : SV_TARGET
{
	uint index = input.color;
	if (index < 4 && index % 2 == 0 && input.id < Position)
		index += 1;
	return color[index];
}
